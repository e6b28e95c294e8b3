namespace Avalonia.Common.Licensor
{
    /// <summary>
    /// The AWS account whose S3 bucket holds the settings, the withdrawn versions and the licence registrations.
    /// </summary>
    public enum WhichAWSAccount
    {
        Development,
        Production
    }
}
