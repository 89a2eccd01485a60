using ObvaVex.Commissioning.WebServices.Atvise.DataModels.Request;

namespace ObvaVex.Commissioning.WebServices.Atvise.Services
{
    /// <summary>
    /// The "set app config" endpoint: the app changes one of its settings.
    /// </summary>
    public abstract class BaseSetAppConfigService : BaseAtviseService<SetAppConfigRequest>
    {
    }
}
