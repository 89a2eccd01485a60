/*
 * Checks a value typed for a parameter against the parameter's data kind, minimum, maximum and
 * capacity, returning whether it is valid and the message to show otherwise.
 */
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.Mobile.Utils
{
  public static class ParametersHelpers
  {
    public static bool IsValidValueForVariable(Parameter parameter, string parameterValue, bool conversionZoneUomApplied, out string validationError)
    {
        // Null is always rejected, and an empty value is rejected for every kind except string.
        if (parameterValue == null || (!parameter.DataKind.MatchWith(DataKind.String) && string.IsNullOrEmpty(parameterValue)))
        {
          validationError = ApplicaStrings.EmptyValueIsInvalid;
          return false;
        }

        string conversionError = null;
        if (!string.IsNullOrWhiteSpace(DataTypeConverter.TryParseValue(parameterValue, parameter.DataKind, out ValueUnion parsedValue)))
          conversionError = ApplicaStrings.InsertedValueIsNotValid;

        string errorMessage = DataTypeConverter.ValidateValue(parsedValue, parameter.DataKind,
                                                          parameter.Min?.Value,
                                                          parameter.Max?.Value,
                                                          parameter.Watch?.Capacity ?? int.MaxValue);

        // Validation still runs on whatever the failed parse left in parsedValue, but a conversion
        // error takes precedence over its message. Capacity counts as int.MaxValue when the
        // parameter has no Watch.
        validationError = !string.IsNullOrWhiteSpace(conversionError) ? conversionError : errorMessage;
        return string.IsNullOrWhiteSpace(validationError);
    }
  }
}
