/*
 * A clipboard history entry that holds either text or the name of a saved image file, with its
 * capture time and pinned state, and exposes display-ready values for data binding. Image files
 * are found under the shared static ImagesDir: Image decodes a 240-pixel-wide thumbnail once and
 * caches it, while LoadFullImage decodes at full size on every call. Preview and TimeAgo pick
 * strings by the static Lang code and fall back to English. Only Pinned raises change
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;

namespace ClipboardManagerWPF.Models
{
    public class ClipboardItem : INotifyPropertyChanged
    {
        public string Text { get; set; } = "";
        public DateTime Timestamp { get; set; } = DateTime.Now;

        // ── Image support ─────────────────────────────────────────
        public bool IsImage { get; set; }
        public string? ImagePath { get; set; }  // file name relative to ImagesDir
        private BitmapImage? _image;
        public BitmapImage? Image
        {
            get
            {
                // Text items and items without a file name get null without touching the cache.
                if (!IsImage || string.IsNullOrEmpty(ImagePath)) return null;
                // Only a successful load is cached, so a missing or unreadable file is tried again
                // on the next read.
                if (_image != null) return _image;
                try
                {
                    var path = Path.Combine(ImagesDir, ImagePath);
                    if (!File.Exists(path)) return null;
                    var bi = new BitmapImage();
                    bi.BeginInit();
                    // OnLoad reads the whole file during EndInit so the file is not kept open, and
                    // Freeze then lets the bitmap be used from threads other than the one that
                    // created it.
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    // Only the width is fixed, so the height scales to keep the aspect ratio.
                    bi.DecodePixelWidth = 240;
                    bi.UriSource = new Uri(path, UriKind.Absolute);
                    bi.EndInit();
                    bi.Freeze();
                    _image = bi;
                }
                catch { return null; }
                return _image;
            }
        }

        // ── Pin support ───────────────────────────────────────────
        private bool _pinned;
        public bool Pinned
        {
            get => _pinned;
            // PinOpacity is computed from Pinned, so bindings to it must be told to refresh as
            // well.
            set { _pinned = value; Notify("Pinned"); Notify("PinOpacity"); }
        }

        // Full-resolution image
        public BitmapImage? LoadFullImage()
        {
            // Nothing is cached here, so each call reads and decodes the file again at full size.
            if (!IsImage || string.IsNullOrEmpty(ImagePath)) return null;
            try
            {
                var path = Path.Combine(ImagesDir, ImagePath);
                if (!File.Exists(path)) return null;
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.UriSource = new Uri(path, UriKind.Absolute);
                bi.EndInit();
                bi.Freeze();
                return bi;
            }
            catch { return null; }
        }

        // ── Static localized labels ───────────────────────────────
        private static readonly Dictionary<string, string> _imageLabel = new()
        {
            ["sk"]="🖼 Obrázok", ["en"]="🖼 Image", ["cz"]="🖼 Obrázek", ["de"]="🖼 Bild"
        };
        private static readonly Dictionary<string, string> _justNow = new()
        {
            ["sk"]="práve teraz", ["en"]="just now", ["cz"]="právě teď", ["de"]="gerade eben"
        };
        private static readonly Dictionary<string, string> _minFmt = new()
        {
            ["sk"]="pred {0} min", ["en"]="{0}m ago", ["cz"]="před {0} min", ["de"]="vor {0} Min"
        };
        private static readonly Dictionary<string, string> _hourFmt = new()
        {
            ["sk"]="pred {0} h", ["en"]="{0}h ago", ["cz"]="před {0} h", ["de"]="vor {0} Std"
        };
        private static readonly Dictionary<string, string> _dayFmt = new()
        {
            ["sk"]="pred {0} d", ["en"]="{0}d ago", ["cz"]="před {0} d", ["de"]="vor {0} T"
        };

        /// <summary>
        /// Shared by all items; a code missing from the label tables falls back to the English
        /// strings.
        /// </summary>
        public static string Lang { get; set; } = "sk";
        public static string ImagesDir { get; set; } = "";

        public string Preview
        {
            get
            {
                if (IsImage) return _imageLabel.GetValueOrDefault(Lang, "🖼 Image");
                // Text longer than 80 characters is cut to its first 80, and line feeds become
                // spaces, so a 100-character note shows its first 80 characters on one line.
                return Text.Length <= 80 ? Text.Replace('\n',' ')
                       : Text[..80].Replace('\n',' ');
            }
        }
        public string TimeAgo
        {
            get
            {
                // The whole-unit count truncates: 90 minutes gives TotalMinutes 90, which is not
                // under 60, then TotalHours 1.5 becomes "pred 1 h" for Lang "sk".
                var d = DateTime.Now - Timestamp;
                if (d.TotalSeconds < 60) return _justNow.GetValueOrDefault(Lang, "just now");
                if (d.TotalMinutes < 60) return string.Format(_minFmt.GetValueOrDefault(Lang,"{0}m ago"),   (int)d.TotalMinutes);
                if (d.TotalHours   < 24) return string.Format(_hourFmt.GetValueOrDefault(Lang,"{0}h ago"),   (int)d.TotalHours);
                return                          string.Format(_dayFmt.GetValueOrDefault(Lang,"{0}d ago"),   (int)d.TotalDays);
            }
        }

        /// <summary>
        /// Unpinned items are drawn faded at 30 percent opacity.
        /// </summary>
        public double PinOpacity => Pinned ? 1.0 : 0.3;

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Text, Timestamp, IsImage and ImagePath raise no notification, so bindings to them do not
        /// refresh when they change.
        /// </summary>
        private void Notify(string n) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(n));
    }
}
