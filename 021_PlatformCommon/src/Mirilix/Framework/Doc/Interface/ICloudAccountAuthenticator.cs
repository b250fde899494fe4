/*
 * Authenticates a cloud storage account through completion and failure callbacks; pPrompt defaults
 * to true, and one overload adds an offline callback.
 */
using System;
using Mirilix.Framework;

namespace Mirilix.Framework.Doc.Interface
{
    public interface ICloudAccountAuthenticator
    {
        void Authenticate(ACloudStorageAccount pAccount, Action pCompletion, Action pFail, bool pPrompt = true);
        void Authenticate(ACloudStorageAccount pAccount, Action pCompletion, Action pFail, Action pOfflineAction, bool pPrompt = true);
    }
}
