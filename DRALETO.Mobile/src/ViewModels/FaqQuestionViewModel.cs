using Prism.Mvvm;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// A question with its answer, shown as a row that expands to the answer.
    /// </summary>
    public class FaqQuestionViewModel : BindableBase
    {
        public string QuestionText { get; set; }
        public string AnswerText { get; set; }
        public int OrderNumber { get; set; }
    }
}
