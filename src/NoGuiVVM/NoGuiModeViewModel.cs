/*
 * Sets up the mode view model for headless use. After the base initialization, it fills in a blank
 * WPF view assembly name with this assembly's file name. It then loads the application's current
 * measurement into a NoGuiMeasurementViewModel, labelled with that measurement's display name.
 */
using System.ComponentModel.Composition;
using Keysight.XFramework.Common;
using Keysight.XFramework.Model;
using Keysight.XFramework.Presentation;
using Keysight.XFramework.Model.Common;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;

namespace Xsa.Presentation.Host.NoGuiVVM
{
        public class NoGuiModeViewModel : ModeViewModelBaseEx
        {
            public NoGuiModeViewModel(
                IApplication application, IViewModel parent, Locator locator, ServiceContext serviceContext)   
                : base(application, parent, locator, serviceContext)
                {
                    Initialize();
                    
                    // Only a null or empty name is replaced; an existing one is kept.
                    if (string.IsNullOrEmpty(application.ApplicationInfo.ViewAssemblyNameWpf))
                    {
                        application.ApplicationInfo.ViewAssemblyNameWpf = System.IO.Path.GetFileName(GetType().Assembly.Location);
                    }               

                    ShowDefaultMeasurement();

      
                }
        
                private void ShowDefaultMeasurement()
                {
                    // Expects the application to already have a current measurement; it is used
                    // for both the label and the loaded view model.
                    var defLabelString = this.Application.CurrentMeasurement.DisplayName;
        
                    LoadMeasurement(typeof(NoGuiMeasurementViewModel), Application.CurrentMeasurement, defLabelString);                    
                }
    }
}
