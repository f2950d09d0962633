using System;
using System.DirectoryServices.ActiveDirectory;
using System.Runtime.InteropServices;
using System.Text;


namespace RalnoNex.Clases.Sistema
{
    /// <summary>
    /// Shows the Windows credential dialog for the current domain and returns what the user typed.
    /// </summary>
    internal static class Authentication
    {
        #region CredUI
        /// <summary>
        /// Win32 codes that CredUIPromptForCredentials can return; only NO_ERROR means the user
        /// confirmed the dialog.
        /// </summary>
        public enum CredUIReturnCodes
        {
            NO_ERROR = 0,
            ERROR_CANCELLED = 1223,
            ERROR_NO_SUCH_LOGON_SESSION = 1312,
            ERROR_NOT_FOUND = 1168,
            ERROR_INVALID_ACCOUNT_NAME = 1315,

            ERROR_INSUFFICIENT_BUFFER = 122,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_INVALID_FLAGS = 1004,
        }

        [Flags]
        enum CREDUI_FLAGS
        {

            INCORRECT_PASSWORD = 0x1,
            DO_NOT_PERSIST = 0x2,
            REQUEST_ADMINISTRATOR = 0x4,
            EXCLUDE_CERTIFICATES = 0x8,
            REQUIRE_CERTIFICATE = 0x10,
            SHOW_SAVE_CHECK_BOX = 0x40,
            ALWAYS_SHOW_UI = 0x80,
            REQUIRE_SMARTCARD = 0x100,
            PASSWORD_ONLY_OK = 0x200,
            VALIDATE_USERNAME = 0x400,
            COMPLETE_USERNAME = 0x800,
            PERSIST = 0x1000,
            SERVER_CREDENTIAL = 0x4000,
            EXPECT_CONFIRMATION = 0x20000,
            GENERIC_CREDENTIALS = 0x40000,
            USERNAME_TARGET_CREDENTIALS = 0x80000,
            KEEP_USERNAME = 0x100000,
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct CREDUI_INFO
        {
            public int cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        [DllImport("credui", CharSet = CharSet.Unicode)]
        private static extern CredUIReturnCodes CredUIPromptForCredentials(ref CREDUI_INFO creditUR,
          string targetName,
          IntPtr reserved1,
          int iError,
          System.Text.StringBuilder userName,
          int maxUserName,
          System.Text.StringBuilder password,
          int maxPassword,
          [MarshalAs(UnmanagedType.Bool)] ref bool pfSave,
          CREDUI_FLAGS flags);

        #endregion
        internal static bool PromptForPassword(out string user, out string password, out string dominio)
        {
            // Setup the flags and variables
            StringBuilder userPassword = new StringBuilder(), userID = new StringBuilder();
            CREDUI_INFO credUI = new CREDUI_INFO();
            // The API reads cbSize to learn the struct size, so it must be set before the call.
            credUI.cbSize = Marshal.SizeOf(credUI);
            bool save = false;
            // ALWAYS_SHOW_UI together with GENERIC_CREDENTIALS makes the dialog appear even when a
            // credential is already saved for the target.
            CREDUI_FLAGS flags = CREDUI_FLAGS.ALWAYS_SHOW_UI | CREDUI_FLAGS.SERVER_CREDENTIAL | CREDUI_FLAGS.GENERIC_CREDENTIALS;
            // Throws when the machine is not joined to a domain. The domain name is both the
            // dialog's target and the returned dominio.
            dominio = Domain.GetCurrentDomain().Name;
            // Prompt the user
            CredUIReturnCodes returnCode = CredUIPromptForCredentials(ref credUI,
              dominio, 
              IntPtr.Zero,
              0,
              userID,
              100,
              userPassword,
              100,
              ref save,
              flags);
            user = userID.ToString();
            password = userPassword.ToString();
            // Cancelling gives ERROR_CANCELLED, which returns false; user and password are filled
            // in either way.
            return (returnCode == CredUIReturnCodes.NO_ERROR);
        }
    }
}
