/*
 * Backs the registration form. It holds the entered fields, checks them against a rule set that is
 * built once, and sends a Login with a hashed password to the login service. DoRegister validates
 * first and stops on failure, which is what makes its non-null uses of Country and Language hold.
 * The locale and default helpers suggest a language and country from the device culture. Languages
 * are limited to the available list, with UK as the fallback, and countries fall back to the
 * locale service.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules;
using Milanor.Building.Common.Service;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;
using Milanor.Common.Culture;
using Milanor.Common.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel;

public class RegisterViewModel : BaseViewModel
{
    private readonly ILocaleService _localeService;
    private readonly ILoginService _loginService;
    private ValidationRules? _validationRules;
    private List<LanguageType>? _availableLanguages;

    public RegisterViewModel(IErrorService errorService, IReadOnlyUserStoreService userStoreService, ILoginService loginService, ILocaleService localeService)
        : base(errorService, userStoreService)
    {
        _loginService = loginService;
        _localeService = localeService;
        Title = Localization.Welcome;
    }

    public string? Username { get; set; }
    public string? Password { get; set; }
    public string? ConfirmPassword { get; set; }

    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public LanguageType? Language { get; set; }
    public CountryType? Country { get; set; }
    public StateType? State { get; set; }
    public string? BusinessName { get; set; }

    /// <summary>
    /// This returns the service's language only if it appears in GetAvailableLanguages.
    /// </summary>
    public LanguageType LocaleLanguage
    {
        get
        {
            var langType = _localeService.GetLanguageType();
            if (!GetAvailableLanguages().Contains(langType))
            {
                langType = LanguageType.UK; //Defaults to the main lang if the language is not in our list of lang
            }

            return langType;
        }
    }
    public CountryType LocaleCountry => _localeService.GetCountryType();

    public ValidationResult Validate(bool animate = true)
    {
        return ValidationRules.Validate(animate);
    }

    /// <summary>
    /// The rules are created on first access and then reused. Each rule reads its property through
    /// a lambda, so later edits are checked with current values. State has no rule and may stay
    /// null.
    /// </summary>
    public ValidationRules ValidationRules
    {
        get
        {
            if (_validationRules == null)
            {
                var toReturn = new ValidationRules();
                toReturn.Add(new EmailValidationRule(ValidationRuleType.Username.ToString(), () => Username));
                toReturn.Add(new StringValidationRule(ValidationRuleType.Password.ToString(), () => Password));
                toReturn.Add(new CustomValidationRule<string>(ValidationRuleType.ConfirmPassword.ToString(), () => ConfirmPassword,
                    (s) => ValidatePasswords(s)));
                toReturn.Add(new EnumValidationRule(ValidationRuleType.Country.ToString(), () => Country));
                toReturn.Add(new EnumValidationRule(ValidationRuleType.Language.ToString(), () => Language));
                toReturn.Add(new StringValidationRule(ValidationRuleType.FirstName.ToString(), () => FirstName));
                toReturn.Add(new StringValidationRule(ValidationRuleType.LastName.ToString(), () => LastName));
                toReturn.Add(new StringValidationRule(ValidationRuleType.BusinessName.ToString(), () => BusinessName));
                _validationRules = toReturn;
            }

            return _validationRules;
        }
    }

    /// <summary>
    /// The passed value is ignored, and Password is compared directly with ConfirmPassword.
    /// Matching "a" and "a" passes. A null Password always fails, even when both fields are null.
    /// </summary>
    private ValidationResult ValidatePasswords(string s)
    {
        if (Password?.Equals(ConfirmPassword) == true)
        {
            return new ValidationResult();
        }

        return new ValidationResult("Passwords are not equal");
    }

    public async Task<ErrorMessageResult?> DoRegister()
    {
        try
        {
            ErrorMessageResult? toReturn = null;
            // Validation runs with animation off. On failure, a validation error result is
            // returned and the service is never called.
            if (!(Validate(false).IsValid))
            {
                toReturn = ErrorMessageResult.InitializeMessageFromErrorCode(ErrorType.Validation);
            }
            else
            {
                // Only the hash of the password goes into the Login, not the plain text.
                // LicenseAgreed starts as false, and Culture is the culture name built from the
                // chosen language and country.
                var login = new Login
                {
                    Username = Username,
                    PasswordHash = _loginService.CalculatePasswordSha1Hash(Password),
                    Country = Country!.Value,
                    Language = Language!.Value,
                    State = State,
                    FirstName = FirstName,
                    LastName = LastName,
                    BusinessName = BusinessName,
                    LicenseAgreed = false,
                    Culture = CultureParser.GetCulture(Language.Value, Country.Value).Name
                };
                var result = await _loginService.DoRegister(login);
                // The service's result code is mapped to an ErrorMessageResult, and this may also
                // hold a success result.
                toReturn = ErrorMessageResult.InitializeMessageFromErrorCode(result);
            }
            return toReturn;
        }
        catch (Exception e)
        {
            throw HandleException(e, "Failed registering Username:'" + Username + "'");
        }
    }

    public List<LanguageType> GetAvailableLanguages()
    {
        // The available list is fetched once and cached for later calls.
        return _availableLanguages ??= LanguageRules.GetAvailableLanguages();
    }

    public LanguageType GetDefaultLanguage()
    {
        // The two-letter language of the thread culture is uppercased and parsed as a LanguageType
        // name. For "de-DE" this gives "DE", which is used only if it parses and is in the
        // available list.
        if (Enum.TryParse<LanguageType>(Thread.CurrentThread.CurrentCulture?.TwoLetterISOLanguageName?.ToUpper(), out var type) && GetAvailableLanguages().Contains(type))
        {
            return type;
        }

        return LanguageType.UK; //Defaults to the main lang if the language is not in our list of lang
    }

    public CountryType GetDefaultCountry()
    {
        try
        {
            var cultureInfo = Thread.CurrentThread.CurrentCulture;
            // Neutral cultures are skipped because they carry no region. For "fr-BE" the region
            // name is "BE", which is used if CountryType has that name.
            if (cultureInfo != null && !cultureInfo.IsNeutralCulture && Enum.TryParse<CountryType>(new RegionInfo(cultureInfo.LCID).TwoLetterISORegionName.ToUpper(), out var type))
            {
                return type;
            }
        }
        catch (ArgumentException)
        {
            // ignored
        }

        return LocaleCountry;
    }
}
