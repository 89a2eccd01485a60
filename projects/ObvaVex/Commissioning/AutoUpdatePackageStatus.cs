namespace ObvaVex.Commissioning
{
    /// <summary>
    /// When the product packages are updated from the cloud without asking.
    /// </summary>
    public enum AutoUpdatePackageStatus
    {
        /// <summary>Not chosen yet.</summary>
        None,
        /// <summary>Never without asking: an update is only announced.</summary>
        OnDemand,
        /// <summary>When the phone is on Wi-Fi or a cable.</summary>
        WiFiOnly,
        /// <summary>On any network.</summary>
        Always,
    }
}
