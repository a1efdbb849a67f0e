/*
 * Draws route-code vehicle icons as PNG files and caches them in a VehicleIcons folder under local
 * application data, one file per route code. GenerateVehicleIconWithCode returns the cached file
 * when it exists. Otherwise it loads a placeholder background and the stop type's vehicle icon
 * from compiled resources, paints the icon and the route code onto the background, and saves the
 * result. On iOS every resource and output name carries an @{scale}x suffix matching the screen
 * scale read at construction. A failure while drawing clears the whole cache and falls back to the
 * plain vehicle icon name.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using FFImageLoading;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using WelvoTec.WelneNor.CrossPlatform.Converters;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Themes;
using WelvoTec.WelneNor.Common.Interfaces;
using Xamarin.Forms;
using Xamvvm;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class ImageGenerationService : IImageGenerationService
    {
        readonly IPlatformInformation _platformInformation;
        readonly string _BaseFolderName = "VehicleIcons";
        readonly string _BasePlaceholderName = "vehicle_placeholder";
        
        public ImageGenerationService(IPlatformInformation platformInformation) 
        {
            _platformInformation = platformInformation;
            // The scale is read once here. All sizes and file names below derive from it, so a
            // later change of scale is not picked up.
            this.ScreenScale = (float) platformInformation.ScreenScale;
        }
        
        float ScreenScale { get; set; }
        
        /// <summary>
        /// Sizes scale with the screen: at scale 3 the text is 42, the left padding 6 and the top
        /// padding 9.
        /// </summary>
        float BaseTextSize => 14 * this.ScreenScale;
        float BaseTextLeftPadding => 2 * this.ScreenScale;
        float BaseTextTopPadding => 3 * this.ScreenScale;
        string BaseFileName => _BasePlaceholderName + ((Device.RuntimePlatform == "iOS") ? $"@{ScreenScale}x" : "") + "." + this.OutputFileEncoding.ToString().ToLower();
        SKEncodedImageFormat OutputFileEncoding => SKEncodedImageFormat.Png;
        public string CacheFolderPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _BaseFolderName);

        public void DeleteCache()
        {
            try
            {
                if (!Directory.Exists(this.CacheFolderPath))
                {
                    return;
                }
                // Only files at the top level are deleted before the folder itself is removed.
                // Failures are logged, not thrown.
                foreach (string filePath in Directory.GetFiles(this.CacheFolderPath))
                {
                    File.Delete(filePath);
                }
                Directory.Delete(this.CacheFolderPath);
            }
            catch (Exception ex)
            {
                this.LogError(ex, "DeleteCache: " + ex.Message);
            }
        }

        public string GetImageFilePath(string routeCode)
        {
            if (!this.ImageFileExists(routeCode))
            {
                // An empty string means no cached icon; a cache hit returns the full path.
                return string.Empty;
            }
            return this.GetOutputFileName(routeCode, true);
        }

        bool ImageFileExists(string routeCode)
        {
            return File.Exists(this.GetOutputFileName(routeCode, true));
        }

        public async Task<string> GenerateVehicleIconWithCode(StopType? stopType, string routeCode, bool isDarkMode = false)
        {
            if (!stopType.HasValue)
            {
                return string.Empty;
            }

            try
            {
                string vehicleFileName = this.GetBaseVehicleIconFile(stopType);
                
                // The cache key is the route code alone, so a code already drawn for one stop type
                // is returned for any other stop type too.
                string outputFileName = this.GetImageFilePath(routeCode);

                if (!outputFileName.IsNullOrEmpty())
                {
                    return outputFileName;
                }
                // A freshly drawn icon returns the full path, the same form as a cached hit, so
                // callers get one form on first and later calls.
                outputFileName = this.GetOutputFileName(routeCode, false);

                // The base bitmap is the drawing surface: the canvas below writes straight into
                // it, and it is what gets encoded.
                using (Stream baseFileStream = await (ImageService.Instance.LoadCompiledResource(this.BaseFileName).AsPNGStreamAsync()))
                {
                    using (SKBitmap baseBitmap = SKBitmap.Decode(baseFileStream))
                    {
                        using (Stream vehicleFileStream = await (ImageService.Instance.LoadCompiledResource(vehicleFileName).AsPNGStreamAsync()))
                        {
                            using (SKBitmap vehicleIconBitmap = SKBitmap.Decode(vehicleFileStream))
                            {
                                using (SKCanvas combinedCanvas = new SKCanvas(baseBitmap))
                                {
                                    using (SKPaint textPaint = new SKPaint
                                    {
                                        TextSize = this.BaseTextSize,
                                        FakeBoldText = true,
                                        IsAntialias = true,
                                        Color = ((Color) Colors.Instance["brand-navy"]).ToSKColor()
                                    })
                                    {
                                        // On iOS the text uses a Helvetica face; other platforms
                                        // keep the paint's default typeface.
                                        if (Device.RuntimePlatform == "iOS")
                                        { 
                                            textPaint.Typeface = SKTypeface.FromFamilyName("Helvetica", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);
                                        }
                                        SKRect textBounds = new SKRect();
                                        textPaint.MeasureText(routeCode, ref textBounds);
                                        
                                        combinedCanvas.DrawBitmap(baseBitmap, 0f, 0f);
                                        // The vehicle icon sits at the left edge, shifted down by
                                        // the top padding.
                                        combinedCanvas.DrawBitmap(vehicleIconBitmap, 0f, this.BaseTextTopPadding);

                                        // The text starts a third of the way across plus the left
                                        // padding, with its baseline just below mid-height. For a
                                        // 120×60 base at scale 3, that is x 46 and y 39.
                                        combinedCanvas.DrawText(routeCode, ((float) baseBitmap.Info.Width / 3f + this.BaseTextLeftPadding), ((float) baseBitmap.Info.Height / 2 + this.BaseTextTopPadding), textPaint);
                                        // Flushed so that all drawing has reached the bitmap
                                        // before it is turned into an image.
                                        combinedCanvas.Flush();

                                        using (SKImage combinedImage = SKImage.FromBitmap(baseBitmap))
                                        {
                                            using (SKData combinedData = combinedImage.Encode(this.OutputFileEncoding, 80))
                                            {
                                                // The folder is recreated on each write because
                                                // DeleteCache removes it; the call does nothing when
                                                // the folder already exists.
                                                Directory.CreateDirectory(this.CacheFolderPath);
                                                using (FileStream fileStream = File.Create(Path.Combine(this.CacheFolderPath, outputFileName)))
                                                {
                                                    combinedData.SaveTo(fileStream);
                                                    fileStream.Flush();
                                                }
                                            }
                                        }
                                    }
                                }        
                            }
                        }
                    }
                }
                // Returns the full path, the same form a cache hit returns.
                return Path.Combine(this.CacheFolderPath, outputFileName);
            }
            catch (Exception ex)
            {
                this.LogError(ex, "GenerateVehicleIconWithCode: " + ex.Message);
                // Clearing the cache removes any partly written file for this code, along with
                // every other cached icon.
                this.DeleteCache();
                // The fallback is the converter's plain vehicle image name, with no scale suffix,
                // extension or folder.
                return StopTypeVehicleImageConverter.Convert(stopType, false);
            }
        }

        string GetBaseVehicleIconFile(StopType? stopType)
        {
            if (!stopType.HasValue)
            {
                return string.Empty;
            }
            // The resource name gets the same platform suffix and extension as the output file, so
            // the matching scaled asset is loaded on iOS.
            return StopTypeVehicleImageConverter.Convert(stopType, false) + ((Device.RuntimePlatform == "iOS") ? $"@{ScreenScale}x" : "") + "." + this.OutputFileEncoding.ToString().ToLower();
        }
    
        private string GetOutputFileName(string routeCode, bool includesPath = false)
          {
              // With includesPath false this gives the bare name used for writing. With true it
              // gives the cache path used for existence checks and return values.
              string fileName = (routeCode + ((Device.RuntimePlatform == "iOS") ? $"@{this.ScreenScale}x" : "") + "." + this.OutputFileEncoding.ToString().ToLower());
              if (!includesPath)
                  return fileName;
              return Path.Combine(this.CacheFolderPath, fileName);
          }
    }
}
