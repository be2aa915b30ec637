namespace TaldaLor.Installer.Model
{
    /// <summary>
    /// What the registration page writes to registrationData.json.
    /// </summary>
    public class RegistrationForm
    {
        public string Name { get; set; }

        public string Company { get; set; }

        public string Email { get; set; }
    }
}
