using System.Configuration;

namespace TeacherAssistant.Marking.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Root of the marking and exam services (app.config).
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8089")]
        public string BaseAddress => (string)this[nameof(BaseAddress)];

        /// <summary>
        /// Resubmitting a reviewed paper asks for confirmation unless this is set.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DontRemindAgain
        {
            get => (bool)this[nameof(DontRemindAgain)];
            set => this[nameof(DontRemindAgain)] = value;
        }

        /// <summary>
        /// Moves the focus to the first empty score box when the scoring list loads.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool SmartFocus
        {
            get => (bool)this[nameof(SmartFocus)];
            set => this[nameof(SmartFocus)] = value;
        }

        /// <summary>
        /// True while the preference dialog is open.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsPreferencing
        {
            get => (bool)this[nameof(IsPreferencing)];
            set => this[nameof(IsPreferencing)] = value;
        }
    }
}
