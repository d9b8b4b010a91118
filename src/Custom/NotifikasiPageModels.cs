/*
 * Carries a notification page's success flag, titles and message text, deriving an image key from
 * the flag.
 */
namespace QuaneTor.Custom
{
    public class NotifikasiPageModels
    {
        public bool isSuccess { get; set; }

        /// <summary>
        /// Read-only and recomputed on each get, so it always follows the current isSuccess value.
        /// </summary>
        public string imageSource
        {
            get
            {
                if (isSuccess) return "sukses";
                else return "error";
            }
        }

        public string formTitle { get; set; } = string.Empty;

        public string messageTitle { get; set; } = string.Empty;

        //Messages Section
        public string detailMessage { get; set; } = string.Empty;
        public string mailServer { get; set; } = string.Empty;
    }
}
