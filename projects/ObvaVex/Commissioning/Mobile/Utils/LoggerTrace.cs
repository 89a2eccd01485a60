/*
 * Collects text lines in one static buffer shared across the app: Write appends each line with a
 * line break, ToString returns everything so far, and Clear empties it.
 */
using System.Text;

namespace ObvaVex.Commissioning.Mobile.Utils
{
  /// <summary>
  /// Helper class for log purposes.
  /// </summary>
  public static class LoggerTrace
  {
    private static StringBuilder builder = new StringBuilder();

    public static void Write(params string[] lines)
    {
      foreach (string line in lines)
        builder.AppendLine(line);
    }

    public static new string ToString()
    {
      return builder.ToString();
    }

    public static void Clear()
    {
      builder.Clear();
    }
  }
}
