namespace DRALETO.DTO {
    /// <summary>
    /// What raises a survey; the values are those of SurveyTriggerTypes.
    /// </summary>
    public enum SurveyTemplateTriggerType
    {
        SessionFinished = 1,
        DaysUntilDueDate = 2,
        PregnancyFinished = 3
    }
}
