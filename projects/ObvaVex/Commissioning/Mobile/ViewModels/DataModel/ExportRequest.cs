namespace ObvaVex.Commissioning.Mobile.ViewModels.DataModel
{
    /// <summary>
    /// A request to the export popup, which asks the user how the export leaves the phone.
    /// </summary>
    public class ExportRequest
    {
    }
}
