namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// What a parameter is for, or how it is shown.
    /// </summary>
    public enum ParameterAttributes
    {
        Alarm,
        Warning,
        Fault,
        ResponseAlarm,
        ActiveAlarm,
        Alarms,
        AlarmsO,
        AlarmsFirstOut,
        ResetProtectedParam,
        ResetLogParam,
        Segregate,
        NumericalOutput,
        CRCOutput,
        NeverShow,
        HideForWrite,
        HideForRead,
    }
}
