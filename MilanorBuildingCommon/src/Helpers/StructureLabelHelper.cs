/*
 * Proposes a label for a duplicated structure by raising a number in the current label. A label
 * that starts with an English ordinal and a space gets that ordinal raised. Any other label has
 * its last run of digits raised with zero padding kept, or gets a number appended when it has no
 * digits.
 */
using System;
using System.Text.RegularExpressions;

namespace Milanor.Building.Common.Helpers;

public static class StructureLabelHelper
{
    public static string? GetDuplicateLabelProposal(string currentStructureLabel, int numberShift = 0)
    {
        Console.Write("structureLabel: " + currentStructureLabel);
        var r = new Regex("^(\\d+)(?:st|nd|rd|th) (.*)$");
        var match = r.Match(currentStructureLabel);
        if (!match.Success)
        {
            // Passes numberShift + 1 so a shift of 0 still raises the number by one.
            return GetDuplicateLabelProposalWithNumberFormat(currentStructureLabel, numberShift + 1);
        }
        
        // The leading ordinal is the number replaced.
        if (!int.TryParse(match.Groups[1].Value, out var number)) return currentStructureLabel;
        
        // match.Value is the whole label because the pattern is anchored; for example "2nd Floor"
        // with shift 0 becomes "3rd Floor".
        return match.Value.Replace(GetNumberWithFormat(number), GetNumberWithFormat(number + 1 + numberShift));
    }

    private static string? GetDuplicateLabelProposalWithNumberFormat(string currentStructureLabel, int numberShift)
    {
        // Find last integer in string and replace it
        var r2 = new Regex(@"(\d+)(?!.*\d)");
        var match2 = r2.Match(currentStructureLabel);
        // Example: "Room" reached with shift 0 (passed here as 1) gives "Room 2".
        if (!match2.Success) return $"{currentStructureLabel} {numberShift + 1}";

        var length = match2.Length;
        if (!int.TryParse(match2.Value, out var number)) return $"{currentStructureLabel} {numberShift + 1}";
        // Example: "Unit 09" with a shift of 1 gives 10, padded to two digits, so "Unit 10". The
        // result is the text before the digits plus the padded number.
        number += numberShift;
        if (number > Math.Pow(10, length)) length++;

        var subString = currentStructureLabel.Substring(0, match2.Index);
        return string.Join("", subString, number.ToString($"D{length}"));
    }
    
    private static string? GetNumberWithFormat(int value)
    {
        // 11, 12 and 13 take "th"; otherwise a last digit of 1, 2 or 3 picks "st", "nd" or "rd",
        // and any other digit takes "th". For example, 22 gives "22nd".
        var lastOneOrTwoDigitSum = value % 10;
        switch (value)
        {
            case 11:
            case 12:
            case 13:
                break;
            default:
                switch (lastOneOrTwoDigitSum)
                {
                    case 1:
                        return $"{value}st";
                    case 2:
                        return $"{value}nd";
                    case 3:
                        return $"{value}rd";
                }
                break;
        }
        return $"{value}th";
    }
}
