/*
 * Builds the hatch pattern items, each with a 30 by 30 preview, for a hatch dropdown, and as a
 * value converter maps a hatch model to its matching item. Loading starts in the constructor on a
 * background task. Patterns come from the given manager, and previews come from the application
 * hatch set manager's cache or are rendered and stored there. A static semaphore allows one load
 * at a time across all instances. The callback runs on that task after HatchPatterns holds the new
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using ElriLio.UIControls;
using ValviDor.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Interfaces;
using Mac.Common.Application;
using Xamarin.Forms;

namespace Mac.Common
{
    public class HatchPatternDropdownDataSource : IValueConverter
    {
        private const int WIDTH = 30;
        private const int HEIGHT = 30;

        public List<HatchPatternItem> HatchPatterns { get; private set; }
        private readonly IHatchSetManager _manager;
        private readonly BBColor _dark = BBColor.White;
        private readonly BBColor _light = BBColor.Black;

        public HatchPatternDropdownDataSource(IHatchSetManager pHatchSetManager, Action<HatchPatternDropdownDataSource> pPreviewsRenderedCallback)
        {
            _manager = pHatchSetManager;
            LoadHatchPatterns(pPreviewsRenderedCallback);
        }

        private static SemaphoreSlim _hatchPatternRenderingSemaphoreSlim = new SemaphoreSlim(1, 1);

        private bool _useLightImages
        {
            get => !DefaultColors.Singleton.IsDark;
        }

        /// <summary>
        /// White when the default colours report dark, black otherwise. It is read on each access,
        /// so a load uses the theme current at that moment.
        /// </summary>
        private BBColor _currentColor
        {
            get
            {
                if (!_useLightImages)
                {
                    return _dark;
                }
                else
                {
                    return _light;
                }
            }   
        }


        internal void LoadHatchPatterns(Action<HatchPatternDropdownDataSource> pCallback)
        {
            // If another load holds the semaphore, this call returns at once without loading or
            // invoking the callback, and HatchPatterns keeps its previous list.
            if (_hatchPatternRenderingSemaphoreSlim.CurrentCount != 1)
            {
                return;
            }

            Task.Run(() =>
            {
                try
                {
                    _hatchPatternRenderingSemaphoreSlim.Wait();
                    // A new list is built and assigned once filled instead of refilling the old one,
                    // so a reader holding the previous reference is not changed under it mid-render.
                    var hatchPatterns = new List<HatchPatternItem>();

                    var hatchPatternDic = _manager.HatchPatterns;

                    // Fill with Patterns
                    foreach (var pattern in hatchPatternDic.Values)
                    {
                        // The key joins the name, the colour's ARGB integer, then 30 and 30, so
                        // the same pattern in the other theme colour gets its own cache entry.
                        var key = $"{pattern.Name}{_currentColor.ToArgb()}{WIDTH}{HEIGHT}";
                        if (AApplicationMac.Core.HatchSetManager.PreviewCache.ContainsKey(key))
                        {
                            hatchPatterns.Add(new HatchPatternItem(pattern.Name, pattern.ToString(), AApplicationMac.Core.HatchSetManager.PreviewCache[key], pattern, _currentColor));
                        }
                        else
                        {
                            HatchPatternRenderer renderer = new HatchPatternRenderer(ApplePDFGraphicsFactory.Instance, pattern);
                            IBBImage image = renderer.GenerateImage(_currentColor, WIDTH, HEIGHT);
                            hatchPatterns.Add(new HatchPatternItem(pattern.Name, pattern.ToString(), image, pattern, _currentColor));
                            AApplicationMac.Core.HatchSetManager.PreviewCache[key] = image;
                        }
                    }

                    HatchPatterns = hatchPatterns;

                    // Fires on the thread-pool thread that Task.Run used, not the UI thread.
                    pCallback?.Invoke(this);
                }
                finally
                {
                    _hatchPatternRenderingSemaphoreSlim.Release();
                }
            });
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var hatchModel = value as IHatchPatternModel;

            if (hatchModel == null)
            {
                return null;
            }

            var patterns = HatchPatterns;
            // Matches by name. Returns null before the first load finishes, when value is not a
            // hatch model, or when no item has that name.
            return patterns?.FirstOrDefault(item => item.Name.Equals(hatchModel.Name));
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the selected item unchanged; HatchPatternItem already implements
            // IHatchPatternModel.
            return value;
        }

    }
}
