namespace ZendeNex.Project
{
    /// <summary>
    /// Site settings that a page may change before it uses the library.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// The folder of the library's images, such as the popup close button.
        /// </summary>
        public static string ImgPath2 = "/images";
    }
}
