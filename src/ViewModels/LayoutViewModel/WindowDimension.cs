using Microsoft.JSInterop;

namespace Application.ViewModels.LayoutViewModel
{
    /// <summary>
    /// Represents the dimensions of the browser window.
    /// </summary>
    public class WindowDimension
    {
        /// <summary>
        /// Width of the browser window.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
