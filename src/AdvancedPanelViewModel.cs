/*
 * Builds the Advanced alignment soft panel. Initialize registers actions for preselector,
 * noise-floor and clock characterization, a progress counter and three hint strings, and makes the
 * clock page a child reached through SwitchPage. The preselector and noise-floor actions hand
 * their work to an AlignmentHelper built with this object as both of its arguments. The
 * noise-floor action asks for confirmation first. On OK it shows the progress bar, hooks the
 * completion handler on the alignment service, and starts a repeating timer that raises the shared
 * progress value until it reaches 100.
 */
using System;
using System.Timers;
using Agilent.SA.InstInterfaces;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Utils;
using Keysight.XFramework.Common;
using Keysight.XFramework.Presentation;

namespace Xsa.Presentation.Host
{
    [View(typeof(AdvancedPanelView))]
    partial class AdvancedPanelViewModel :
        DialogPageViewModelEx,
        ICharacterizeClock,
        IMpaAlign
    {
        /// <summary>
        /// Created in Initialize and null before then, which ShowCharacterizeClock guards against.
        /// </summary>
        private AlignmentHelper _alignmentHelper;

        /// <summary>
        /// A new timer is created on each confirmed noise-floor run, and its Elapsed handler raises
        /// the progress value once per Interval.
        /// </summary>
        private Timer _noiseFloorTicker;
        /// <summary>
        /// Key under which Initialize registers the progress counter in Values; the OK handler and
        /// the timer handler both read and write the counter through this key.
        /// </summary>
        const string noiseFloorProgressValue = "NoiseFloorProgressValue";
        /// <summary>
        /// Gets or sets the visibility of progress bar
        /// </summary>

        public bool ShowProgressBar { get; set; }
        /// <summary>
        /// Gets a value indicating whether CharacterizeClock button is enabled or not.
        /// 
        /// </summary>

        public bool ShowCharacterizeClock
        {
            get
            {
                // Reports false until Initialize has created the helper, so a binding read during
                // construction does not dereference null.
                return _alignmentHelper != null && _alignmentHelper.ShowCharacterizeClock();
            }
        }
        /// <summary>
        /// Gets a value indicating whether CharacterizeNoiseFloor button is enabled or not.
        /// 
        /// </summary>

        public bool ShowCharacterizeNoiseFloor
        {
            get
            {
                return LicenseUtil.isNf2Licensed();
            }
        }

        public AdvancedPanelViewModel(IViewDataEx model, IViewModel parent, Locator viewLocator, ServiceContext serviceContext)
            : base(model, parent, viewLocator, serviceContext)
        {
            // Initialize runs here only when the object is exactly this type; for a derived type
            // this constructor skips it.
            if (GetType() == typeof(AdvancedPanelViewModel))
            {
                Initialize();
            }
        }

        protected void Initialize()
        {
            // Base setup runs before any value or child page is added here.
            base.Initialize();
            _alignmentHelper = new AlignmentHelper(this, this);
            Name.GetFunction = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Advanced;

            var action = new ActionValue("CharacterizePreselector");
            action.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.CharacterizePreselector();
            action.Action = OnCharacterizePreselector;
            AddValue(action);

            action = new ActionValue("CharacterizeNoiseFloor");
            action.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.CharacterizeNoiseFloor();
            action.Action = OnCharacterizeNoiseFloor;
            AddValue(action);

            // Starts at 0; a confirmed noise-floor run sets it to 1, and the timer then counts it
            // up toward 100.
            LocalIntValue noiseFloorProgress = new LocalIntValue(noiseFloorProgressValue);
            noiseFloorProgress.Value = 0 ;
            AddValue(noiseFloorProgress);
            #region characterizeClock

			// The clock page is built once and captured by the action below, so every press
			// switches to the same instance that AddChild registers.
			var localCharClockViewModel = new CharacterizeClockViewModel(
				ViewData, this, ViewLocator.CreateChild("CharacterizeClockViewModel"), ServiceContext);

            action = new ActionValue("CharacterizeClock");
            action.LabelFunc = () => Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.CharacterizeClock2();
            action.Action = () => { SwitchPage(localCharClockViewModel); };
            AddValue(action);

            AddChild(localCharClockViewModel);
            #endregion


            // The three hint strings are stored as LocalStringValues under these keys.
            AddHintValue("AlignCharacterizePreselMessage", Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AlignCharacterizePreselMessage);
            AddHintValue("AlignCharacterizeRefMessage", Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AlignCharacterizeRefMessage);
            AddHintValue("AlignCharacterizeNoiseFloorMessage", Agilent.SA.Application.ResourceCatalog.SoftpanelResources.Methods.AlignCharacterizeNoiseFloorMessage);
        }

        private void OnCharacterizePreselector()
        {
            _alignmentHelper.CharacterizePreselector();
            DialogService.CloseAllPopups();
        }

        private void OnCharacterizeNoiseFloor()
        {
            var messageBox = new XMessageBox()
            {
                Title = _alignmentHelper.CharNFloorTitle(),
                TitleVisible = true,
                Message = _alignmentHelper.CharNFloorMessage(),
                Placement = Placement.SideTopOut,
                Buttons = DialogButtons.OkCancel,
                TakeFocus = true
            };

            // Runs when the box closes. Only an OK result starts anything, so Cancel leaves the
            // progress value, the bar and the timer untouched.
            messageBox.CloseAction = () =>
            {
                if (messageBox.Result == DialogButtons.Ok)
                {
                    ShowProgressBar = true;
                    NotifyOfPropertyChange("ShowProgressBar");
                    _noiseFloorTicker = new System.Timers.Timer();
                    var platformDb = InstrumentServiceProvider.GetService<IPlatformDatabase>();
                    // FreqMax is compared against 27e9: above it the timer ticks every 18 s,
                    // otherwise every 6 s. Progress starts at 1 and needs 99 ticks to reach 100,
                    // which takes about 29.7 minutes at 18 s or 9.9 minutes at 6 s.
                    if (Convert.ToDouble(platformDb.Items["FreqMax"]) > 27000000000.0)
                    {///26.5 GHz
                        _noiseFloorTicker.Interval = 18000; // 18 seconds
                    }
                    else
                    {
                        _noiseFloorTicker.Interval = 6000; // 6 seconds
                    }
                    // Set before the timer starts, so the first tick moves the value from 1 to 2.
                    Values[noiseFloorProgressValue].Value = 1;
                    var alignService = InstrumentServiceProvider.GetService<IAlignmentService>();
                    if (alignService != null)
                    {
                        // Subscribed on every OK; NoiseFloorCharacterizeCompleted removes the handler
                        // again when the characterization completes.
                        alignService.AlignmentActivityCompleted += NoiseFloorCharacterizeCompleted;
                    }
                    _noiseFloorTicker.AutoReset = true;
                    _noiseFloorTicker.Elapsed += noiseFloorTimeElapsed;
                    _noiseFloorTicker.Start();
                    // The progress timer and the completion subscription are already in place when
                    // the characterization starts.
                    _alignmentHelper.CharacterizeNoiseFloor();
                }
            };
            DialogService.Show(messageBox, null, null, true, Placement.Relative, null, false);
        }

        private void noiseFloorTimeElapsed(object sender, ElapsedEventArgs e)
        {
            // The value stops at 100, the end of the progress range. This handler runs on a
            // thread-pool timer thread, not the UI thread.
            if (Convert.ToInt32(Values[noiseFloorProgressValue].Value) < 100)
            {
                // At 99 the check passes and the value becomes 100; from then on each tick leaves
                // it unchanged.
                Values[noiseFloorProgressValue].Value = Convert.ToInt32(Values[noiseFloorProgressValue].Value) + 1;
            }
        }

        /// <summary>
        /// These explicit interface members back the AlignmentHelper arguments; here they do
        /// nothing, and the MPA ShowDialog reports false.
        /// </summary>
        void ICharacterizeClock.ShowDialog()
        {
        }

        bool IMpaAlign.ShowDialog()
        {
            return false;
        }

        void IMpaAlign.SetMpaPreampFeature(bool visibleState)
        {
        }
        /// <summary>
        /// Add Hint( LocalStringValue) to value dictionary, set value by callback
        /// </summary>
        /// <param name="key">key of Hint/LocalStringValue</param>
        /// <param name="callback">A func used for getting string hint for the given key.
        /// This func will be called and set the hint value to LocalStringValue</param>
        private void AddHintValue(string key, Func<string> callback)
        {
            var hintValue = new LocalStringValue(key);
            hintValue.Value = callback();
            AddValue(hintValue);
        }
        protected override void Activated(object view)
        {
            base.Activated(view);
            // Hides the progress bar each time the page is activated; the progress value itself is
            // not reset here.
            ShowProgressBar = false;
        }
    }
}
