namespace Net2MgrBase.Resources
{
    /// <summary>
    /// The texts the settings pages show, in plain English; format strings keep their placeholders.
    /// </summary>
    public static class Generic_lang
    {
        /// <summary>
        /// Each text is a property, so callers read it on every use.
        /// </summary>
        public static string appIsLicenced => "The application is licensed.";
        public static string appIsNotLicencedInTrial => "The application is not licensed; it runs in its trial period.";
        /// <summary>
        /// {0} is filled by string.Format, so keep the placeholder when changing the text.
        /// </summary>
        public static string bodyTestEmail => "This is a test e-mail sent by {0}.";
        public static string certificate => "Certificate";
        public static string error => "Error";
        public static string expires => "Expires";
        /// <summary>
        /// The text means the server is older than the SDK, so it must stay in step with how the
        /// versions are compared.
        /// </summary>
        public static string incompatibleSDK => "The Net2 server version is older than the SDK version.";
        public static string info => "Information";
        public static string insufficientOperatorRights => "The operator has insufficient rights.";
        public static string issuer => "Issuer";
        public static string licenceFileWritten => "Licence file written";
        public static string licenced => "Licensed";
        public static string logNotFound => "The log file was not found.";
        /// <summary>
        /// Has the same text as error, but the keys are separate.
        /// </summary>
        public static string mbErrorMessage => "Error";
        public static string mbSuccess => "Success";
        public static string mbWarningMessage => "Warning";
        public static string net2ConnectionFailed => "The connection to the Net2 server failed.";
        public static string net2HostNotEmpty => "The Net2 host must not be empty.";
        public static string net2SignupSuccessful => "Signed in to the Net2 server.";
        public static string netConnectionFailedWithMess => "The connection to the Net2 server failed: {0}";
        public static string netshResult => "netsh returned {0}.";
        /// <summary>
        /// {0} is the number of trial days left.
        /// </summary>
        public static string notLicencedTrial => "Not licensed, trial: {0} days left";
        /// <summary>
        /// Ends with a colon and has no placeholder, unlike the texts with {0}.
        /// </summary>
        public static string serviceAPIConfigFirewallFailed => "Configuring the firewall failed:";
        public static string setACLFailed => "Setting the URL reservation failed:";
        public static string signupFailed => "Signing in to the Net2 server failed: {0}";
        /// <summary>
        /// Ends with a space and has no placeholder, unlike signupFailed, which uses {0}.
        /// </summary>
        public static string signupNet2Failed => "Signing in to the Net2 server failed: ";
        public static string subjTestEmail => "Test e-mail";
        public static string subject => "Subject";
        public static string testEmailSent => "The test e-mail was sent.";
        public static string trialExpired => "Not licensed, the trial has expired.";
    }
}
