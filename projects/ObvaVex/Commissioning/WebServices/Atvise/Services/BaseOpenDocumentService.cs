using ObvaVex.Commissioning.WebServices.Atvise.DataModels.Request;

namespace ObvaVex.Commissioning.WebServices.Atvise.Services
{
    /// <summary>
    /// The "open document" endpoint: the app opens a document of its documents folder.
    /// </summary>
    public abstract class BaseOpenDocumentService : BaseAtviseService<OpenDocumentRequest>
    {
    }
}
