/*
 * Zero-pads IDs to 13 characters, e.g. 42 becomes 0000000000042; longer IDs stay unchanged.
 */
namespace TelteNo.Models
{
    public class ProjectApp
    {
        public static string FormatID(int ID)
        {
            return ID.ToString().PadLeft(13, '0');
        }

        public static string FormatID(string ID)
        {
            return ID.PadLeft(13, '0');
        }
    }
}
