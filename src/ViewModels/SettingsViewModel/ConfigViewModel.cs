namespace Application.ViewModels.SettingsViewModel;

/// <summary>
/// Shown as the application's version information; the values come from configuration, not from the
/// code.
/// </summary>
public class ConfigViewModel
{
    /// <summary>
    /// The copy-right message for the application.
    /// </summary>
    public string Copyright { get; set; }

    /// <summary>
    /// The hash code of the current version.
    /// </summary>
    public string Hash { get; set; }

    /// <summary>
    /// The current version for the application.
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// The date of the current version.
    /// </summary>
    public DateTime DateVersion { get; set; }
}
