using Xamarin.Forms;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.WebServices.Atvise.DataModels.Request;
using ObvaVex.Commissioning.WebServices.Atvise.Services;

namespace ObvaVex.Commissioning.Mobile.Services.Atvise
{
    public class SetAppConfigService : BaseSetAppConfigService
    {
        #region METHODS
        protected override bool CreateRequestedViewModel(SetAppConfigRequest setAppConfigRequest)
        {
            try
            {
                WorkspaceDesignerViewModel workspace = IoC.Instance.Resolve<WorkspaceDesignerViewModel>();
                // Only a mobile workspace has a UI background colour to set.
                if (!(workspace is MobileWorkspace mw))
                    return false;

                // The key comparison is exact and case-sensitive. Any other key is rejected.
                if (setAppConfigRequest.key == "background-color")
                {
                    try
                    {
                        // This call only checks the value. An invalid colour throws here, so the
                        // stored value stays unchanged.
                        Color.FromHex(setAppConfigRequest.value);
                        mw.UIBackgroundColor = setAppConfigRequest.value;
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
