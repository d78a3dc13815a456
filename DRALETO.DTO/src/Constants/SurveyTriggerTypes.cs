/*
 * Three integer codes for survey trigger kinds; zero is not one of them.
 */
namespace DRALETO.DTO.Constants {
    public class SurveyTriggerTypes
    {
        public const int KickSessions = 1;
        public const int DaysUntilDueDate = 2;
        public const int PregnancyFinished = 3;
    }
}
