namespace TelteNo.Models
{
    public class AppConstants
    {
        /// <summary>
        /// Pads to 13 digits as ProjectApp.FormatID does, so 42 becomes "0000000000042".
        /// </summary>
        public const string NumericFormat = "0000000000000";
    }
}
