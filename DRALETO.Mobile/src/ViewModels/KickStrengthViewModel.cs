using DRALETO.Mobile.Services;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using Prism.Mvvm;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// One baby's movement strength on the finalize page: required, from 1 to 5. The name shows
    /// only when there is more than one baby.
    /// </summary>
    public class KickStrengthViewModel : BindableBase
    {
        public string Name { get; }

        public bool ShowName { get; }

        public int BabyIndex { get; }

        public ValidatableObject<int> Strength { get; } = new ValidatableObject<int>();

        public KickStrengthViewModel(TranslationService translationService, string name, int babyIndex, bool showName)
        {
            Name = name;
            BabyIndex = babyIndex;
            ShowName = showName;
            Strength.AddValidation(new IsRequiredValidation<int>(translationService));
            Strength.AddValidation(new IntegerRangeValidation(1, 5, translationService));
        }
    }
}
