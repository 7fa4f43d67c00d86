using System.Configuration;

namespace EmailRecoverySoftware.Properties
{
    /// <summary>The program's settings: the product it presents (App.config may override them).</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting, DefaultSettingValue("Email Recovery Software")]
        public string pd_title { get { return (string)this["pd_title"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("1.0")]
        public string pd_version { get { return (string)this["pd_version"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("https://example.com/email-recovery-software/support")]
        public string pd_support_url { get { return (string)this["pd_support_url"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("https://example.com/email-recovery-software/help")]
        public string pd_helpurl { get { return (string)this["pd_helpurl"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("https://example.com/email-recovery-software/buy")]
        public string pd_buyurl { get { return (string)this["pd_buyurl"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("https://example.com/email-recovery-software/about")]
        public string pd_about_url { get { return (string)this["pd_about_url"]; } }
    }
}
