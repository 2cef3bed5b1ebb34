/*
 * Provides string helpers for capitalizing the first letter, ensuring a trailing slash and
 * checking email format. IsValidEmail converts the domain to ASCII through MapDomain before
 * matching. A regex timeout or a failed domain mapping becomes false instead of an exception.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Milanor.Building.Common.Extensions
{
  public static class StringExtension
  {
    public static string CapitalizeFirstLetter(this string input)
    {
      switch (input)
      {
        case null:
          throw new ArgumentNullException(nameof(input));
        case "":
          throw new ArgumentException($"{nameof(input)} cannot be empty", nameof(input));
        default:
          return input.First().ToString().ToUpper() + input.Substring(1);
      }
    }

    /// <summary>
    /// The text with a '/' at its end, added only when it has none.
    /// </summary>
    public static string AddSlashIfNeeded(this string text)
    {
      return text.EndsWith("/") ? text : text + "/";
    }

    public static bool IsValidEmail(this string text)
    {
      if (String.IsNullOrWhiteSpace(text))
        return false;

      try
      {
        // Group 2 runs from the first '@' to the end of the text. IdnMapping throws
        // ArgumentException for an invalid domain, which is caught below.
        text = Regex.Replace(text, @"(@)(.+)$", MapDomain,
                                  RegexOptions.None, TimeSpan.FromMilliseconds(200));
      }
      catch (RegexMatchTimeoutException)
      {
        return false;
      }
      catch (ArgumentException)
      {
        return false;
      }

      try
      {
        return Regex.IsMatch(text,
            @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
            RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
      }
      catch (RegexMatchTimeoutException)
      {
        return false;
      }
    }

    internal static string MapDomain(Match match)
    {
      var mapper = new System.Globalization.IdnMapping();
      var domainName = mapper.GetAscii(match.Groups[2].Value);

      return match.Groups[1].Value + domainName;
    }
  }
}
