/*
 * Three XSA skins that differ only in what they pass to the Skin constructor: SkinColor.Color,
 * SkinColor.Greyscale or the name "XsaSkin". Each Initialize loads the shared "Skins" resource
 * component once, and the _contentLoaded flag makes any later call return at once.
 */
using System.Windows;

using Keysight.XFramework.Controls;
using Keysight.XFramework.Presentation.Infrastructure;

namespace Xsa.Presentation.Host
    {
    /// <summary>
    /// Color based on XSA colors.
    /// </summary>
    public partial class XsaFilled : Skin
        {
        public XsaFilled()
            : base(SkinColor.Color)
            {
            }

        protected override void Initialize()
            {
            if (_contentLoaded)
                {
                return;
                }
            // Set before loading, so a call made again during loading returns at once instead of
            // loading twice.
            _contentLoaded = true;
            this.LoadComponent("Skins");
            InitializeComponent();
            }
        }

    /// <summary>
    /// Greyscale based on XSA colors.
    /// </summary>
    public partial class XsaOutline : Skin
        {
        public XsaOutline()
            : base(SkinColor.Greyscale)
            {
            }

        protected override void Initialize()
            {
            if (_contentLoaded)
                {
                return;
                }
            _contentLoaded = true;
            this.LoadComponent("Skins");
            InitializeComponent();
            }
        }


    /// <summary>
    /// XSA Skins
    /// </summary>
    public partial class XsaSkin : Skin
        {
        public XsaSkin()
            : base("XsaSkin")
            {
            }

        protected override void Initialize()
            {
            if (_contentLoaded)
                {
                return;
                }
            _contentLoaded = true;
            this.LoadComponent("Skins");
            InitializeComponent();
            }
        }
    }
