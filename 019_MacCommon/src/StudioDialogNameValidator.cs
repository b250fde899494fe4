using System;
using Mac.Common.Application;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	/// <summary>
	/// Validates projects and folders names.
	/// </summary>
	public class StudioDialogNameValidator
	{
		/// <summary>
		/// Names of 61 characters or more are rejected by CheckName before the character check
		/// runs.
		/// </summary>
		private const int MAX_LENGTH = 60;

		/// <summary>
		/// A format string whose {0} receives the comma-separated list of illegal characters.
		/// </summary>
		private readonly string ILLEGAL_CHARACTER_MESSAGE = Resources.StrStudioFolderIllegalCharactersMessage;
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="StudioDialogNameValidator"/> class.
		/// </summary>
		private StudioDialogNameValidator()
		{
			//From https://msdn.microsoft.com/en-us/library/windows/desktop/aa365247.aspx
			this.IllegalCharacters = new char[] { (char)34, (char)60, (char)62, (char)124, (char)58, (char)42, (char)63, (char)92, (char)47 };
		}

		/// <summary>
		/// Gets the illegal characters.
		/// </summary>
		/// <value>The illegal characters.</value>
		public char[] IllegalCharacters { get; private set; }

		/// <summary>
		/// Checks the name.
		/// </summary>
		/// <returns><c>true</c>, if the name is valid, <c>false</c> otherwise.</returns>
		/// <param name="pName">P name.</param>
		public static bool CheckName(string pName)
		{
			// A null name throws here; IsNameValid's null check is never reached from this path.
			if (pName.Length == 0)
			{
				AApplicationMac.Core.PresentAlertView(Resources.StrNoNameSpecified, Resources.StrPleaseEnterAValidName, Resources.StrOk);
				return false;
			}
			if (pName.Length > MAX_LENGTH)
			{
				// {0} in the resource string is filled with MAX_LENGTH, which is 60.
				AApplicationMac.Core.PresentAlertView(Resources.StrInvalidName, string.Format(Resources.StrProjectNameLengthExceeded, MAX_LENGTH), Resources.StrOk);
				return false;
			}

            // The constructor is private, so instances exist only inside this static check.
            var validator = new StudioDialogNameValidator();
            if (!validator.IsNameValid(pName))
            {
                AApplicationMac.Core.PresentAlertView(Resources.StrInvalidName, validator.GetErrorMessage(), Resources.StrOk);
				return false;
            }
			return true;
		}

		/// <summary>
		/// Determines whether the specified Name has only valid characters
		/// </summary>
		/// <returns><c>true</c> if is valid; otherwise, <c>false</c>.</returns>
		/// <param name="pName">P name.</param>
		public bool IsNameValid(string pName)
		{
			if (pName == null || pName.Length == 0)
			{
				return false;
			}
			else if (pName.IndexOfAny(this.IllegalCharacters) > -1)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the error message.
		/// </summary>
		/// <returns>The error message.</returns>
		public string GetErrorMessage()
		{
			string error = this.ILLEGAL_CHARACTER_MESSAGE;

			// Joining a char array yields each character as text, giving a result such as "a, b"
			// for two characters.
			string characters = string.Join(", ", this.IllegalCharacters);

			return string.Format(error, characters);
		}
	}
}
