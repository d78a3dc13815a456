/*
 * Represents one free-text onboarding answer. The text is wrapped in a validatable value that gets
 * a required rule only when the question is required, and it is prefilled from an existing
 * response when one is given. GetResponseDto packs the answer with the question id and the current
 * user id. Optional questions always validate as true, so blank text is submitted as is.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using Prism.Navigation;

namespace DRALETO.Mobile.ViewModels
{
  public class FreeTextOnboardingQuestionViewModel : BaseOnboardingQuestionViewModel
  {
    private ValidatableObject<string> _userText;

    public ValidatableObject<string> UserText
    {
      get { return _userText; }
      set { SetProperty(ref _userText, value); }
    }

    public FreeTextOnboardingQuestionViewModel(OnboardingQuestionDto onboardingQuestionDto, OnboardingQuestionResponseDto response, TranslationService translationService)
      : base(onboardingQuestionDto, translationService)
    {
      UserText = new ValidatableObject<string>("UserText");

      // Required is read once at construction, so whether the rule applies is fixed for this
      // instance.
      if (Required)
      {
        UserText.AddValidation(new IsRequiredValidation<string>(_translationService));
      }

      if (response != null)
      {
        UserText.Value = response.UserText;
      }
    }

    public override OnboardingQuestionResponseDto GetResponseDto()
    {
      return new OnboardingQuestionResponseDto()
      {
        OnboardingQuestionId = _onboardingQuestionDto.Id,
        UserText = UserText.Value,
        UserId = Settings.Authentication.CurrentUserId
      };
    }

    public override bool Validate()
    {
      // For optional questions the wrapper is never validated, so it shows no error message.
      if (Required)
      {
        return UserText.Validate();
      }

      return true;
    }
  }
}
