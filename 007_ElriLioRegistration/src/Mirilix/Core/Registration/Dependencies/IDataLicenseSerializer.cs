namespace Mirilix.Core.Registration.Dependencies
{
    using System;

    /// <summary>
    /// The platform's store for licence data and computer IDs (a registry on one platform, the
    /// keychain on another).
    /// </summary>
    public interface IDataLicenseSerializer
    {
        String SerializationPath { get; set; }

        void Clear();

        void SaveSerialNumber(String pSN);

        Int32 SaveToRegistry(Byte[] bytes, out Boolean pCreateNewValue);

        Byte[] ReadFromRegistry(String pRegKeyPath, out Int32 pStatus);

        String GetFileNameFromReg(Int32 pProductCode);

        Byte[] GetComputerId(String pKey, ref Int32 pStatus);

        Boolean SetComputerId(String pKey, Byte[] bytes, ref Int32 pStatus);
    }
}
