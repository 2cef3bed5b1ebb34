/*
 * Computes age in whole years, subtracting one when this year's birthday is still after today.
 */
using System;

namespace Milanor.Building.Common.Helpers;

public static class DateTimeHelper
{
    public static int GetAge(DateTime birthDay) 
    {
        int age = DateTime.Today.Year - birthDay.Year;
        if (birthDay.Date > DateTime.Today.AddYears(-age)) age--;
        return age;
    }
}
