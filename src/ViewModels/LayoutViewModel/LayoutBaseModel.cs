/*
 * Holds a page layout's theme colours and image data as settable string properties, and turns
 * stored images into inline data URIs. GetImageBase64String fetches an image stream through the
 * attachment service and base64-encodes its bytes. GetImageSrc, GetLogoSrc and GetSpinnerImageSrc
 * take such a base64 string and prefix it with a data URI header chosen from the file extension of
 * a path. They store the result in ImageSrc, LogoImage or SpinnerImage. The class does not chain
 * these steps itself, so callers encode first and then pass the text on.
 */
using CosmoONE.PortalService.Dtos.Filter;
using SDK.Interfaces.Attachment;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Application.ViewModels.LayoutViewModel
{
    public class LayoutBaseModel
    {

        public string Backgroundcolor { get; set; } = "#F1F5F9";
        public string BackgroundcolorAppBarFirst { get; set; } = "#F1F5F9";
        public string BackgroundcolorAppBarFirsttextColor { get; set; } = "rgb(255 255 255)";
        public string BackgroundcolorSurfaceAndMenu { get; set; } = "rgba(255,255,255,1)";

        public string BackgroundcolorMenuText { get; set; } = "rgba(255,255,255,1)";
        public string BackgroundcolorMenuTextHover { get; set; }  = "#eee";
        public string BackgroundcolorMenuBackgroundHover { get; set;} = "rgb(0 0 0 / 6%)";
        public string BackgroundFooter { get; set; } = "None";
        public string LightPrimaryColor { get; set; } = string.Empty;

        public string TextcolorFooter { get; set; } = "None";
        public string TimeLineIcon { get; set; } = string.Empty;
        public string BackButtonColor { get; set; } = string.Empty;
        public string BackButtonColorHover { get; set; } = string.Empty;

        public string PrimaryButtonTextColor { get; set; } = string.Empty;
        public string PrimaryButtonBackgroundColor { get; set; } = string.Empty;

        public string SecondaryButtonTextColor { get; set; } = string.Empty;
        public string SecondaryButtonBackgroundColor { get; set; } = string.Empty;

        /// <summary>
        /// Unlike the properties above, these have no initializer and start as null until assigned.
        /// </summary>
        public string Palette_tertiary { get; set; }
        public string Folder_CanBeDownloaded { get; set; }
        public string Main_logo { get; set; } = string.Empty;
        public string Main_container { get; set; } = string.Empty;
        public string Image_path { get; set; } = string.Empty;
        public string ImageSrc { get; set; } 
        public string LogoImage { get; set; }
        public string SpinnerImage { get; set; }
        /// <summary>
        /// The token is passed only to GetImage, not to the copy. The stream is disposed
        /// asynchronously after ReadStreamAsync has pulled the whole image into memory.
        /// </summary>
        protected async Task<string> GetImageBase64String(string container, string imagePath, IAttachmentService AttachmentService, CancellationToken cancellationToken = default)
        {

            await using Stream theImage = await AttachmentService.GetImage(container, imagePath, cancellationToken);

            return Convert.ToBase64String(await ReadStreamAsync(theImage));

        }

        /// <summary>
        /// Copies from the stream's current position to its end into a memory buffer, then returns
        /// that buffer as a byte array.
        /// </summary>
        private async Task<byte[]> ReadStreamAsync(Stream stream)
        {
            using var memoryStream = new MemoryStream();
            await stream.CopyToAsync(memoryStream);
            return memoryStream.ToArray();
        }
        /// <summary>
        /// None of these three methods awaits anything, so each completes synchronously after a
        /// single property assignment.
        /// </summary>
        public async Task GetImageSrc(string imagePath, string imageSrc)
        {
            ImageSrc = CheckImageExtension(imagePath, imageSrc);
        }

        public async Task GetLogoSrc(string imagePath, string imageSrc)
        {
            LogoImage = CheckImageExtension(imagePath, imageSrc);

        }

        public async Task GetSpinnerImageSrc(string imagePath, string imageSrc)
        {
            SpinnerImage = CheckImageExtension(imagePath, imageSrc);
        }

        /// <summary>
        /// The comparison is case-sensitive and uses the bare extension: "logo.png" gives
        /// "data:image/png;base64," plus imageSrc, while "logo.PNG" or "logo.jpeg" gives an empty
        /// string.
        /// </summary>
        private string CheckImageExtension(string imagePath, string imageSrc)
        {
                if( GetImageType(imagePath) == "png") 
                {
                    return "data:image/png;base64," + imageSrc;
                }
                else if( GetImageType(imagePath) == "svg") 
                {
                    return "data:image/svg+xml;base64," + imageSrc;
                }
                else if( GetImageType(imagePath) == "jpg") 
                {
                    return "data:image/jpg;base64," + imageSrc;
                }
                else
                {
                    return string.Empty;
                }
        }
        /// <summary>
        /// Path.GetExtension returns the extension with its dot, so "a/b.svg" becomes "svg" and a
        /// path without an extension gives an empty string. A null path makes the TrimStart call
        /// throw.
        /// </summary>
        private string GetImageType(string imagePath)
        {
            return Path.GetExtension(imagePath).TrimStart('.');
        }
    }
}
