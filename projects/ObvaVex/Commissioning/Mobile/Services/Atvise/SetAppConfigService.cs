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
                        // These calls only check the value. Color.FromHex does not throw: it reads a
                        // digit that is not hex as 0 and gives Default for a wrong length. So an invalid
                        // colour throws in the parse or is Default, and the stored value stays unchanged.
                        uint.Parse(setAppConfigRequest.value.TrimStart('#'), System.Globalization.NumberStyles.HexNumber);
                        if (Color.FromHex(setAppConfigRequest.value) == Color.Default)
                            return false;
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
