// Stand-in for the app's web API: the content it serves, read from seed.json beside it.
using System.Collections;
using System.Text.Json;
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs.DatabaseDtos;

namespace DraletoApi;

/// <summary>
/// Everything the app reads in one language. ResultsShare lists the results texts by how many
/// places ({0}, {1}, …) they have.
/// </summary>
public record Content(List<VideoCategoryTypeDto> Videos, List<ResourceDto> Resources, List<PartnerDto> Partners,
    List<BabySaveStoryDto> BabySaves, List<SurveyTemplateDto> Surveys, List<OnboardingQuestionDto> OnboardingQuestions,
    List<RaceDto> Races, List<EthnicityDto> Ethnicities, List<DailyMessageDto> DailyMessages,
    List<ReminderMessagesDto> ReminderMessages, List<FaqDto> Faq, SocialShareResponseDto AppShare,
    string ResultsShareTitle, List<string> ResultsShare);

public record AppVersions(Version Latest, Version OldestSupported);

public record Seed(AppVersions AppVersions, Dictionary<string, Content> Content)
{
    /// <summary>
    /// Gives each record without an Id one from its list's place in the seed, so the same item
    /// has the same Id in every language (save the reminder texts, served in all languages at once),
    /// and fills in the language of each record.
    /// </summary>
    public static Seed Load(string path)
    {
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), DraletoApiServer.Json);
        var languages = 0;
        foreach (var (language, content) in seed.Content)
        {
            var list = 0;
            languages++;
            foreach (var property in typeof(Content).GetProperties())
            {
                var n = ++list * 100000 + (property.Name == "ReminderMessages" ? languages * 1000 : 0);
                if (property.GetValue(content) is IList items)
                    foreach (var item in items)
                        Fill(item, language, ref n);
            }
        }
        return seed;
    }

    private static void Fill(object o, string language, ref int n)
    {
        if (o?.GetType().Namespace?.StartsWith("DRALETO") != true)
            return;
        if (o is BaseDbObjectDto record && record.Id == Guid.Empty)
            record.Id = new Guid(++n, 0, 0, new byte[8]);
        foreach (var property in o.GetType().GetProperties())
        {
            var value = property.GetValue(o);
            if (property.Name is "CultureCode" or "Language")
                property.SetValue(o, value ?? language);
            else if (value is IList items)
                foreach (var item in items)
                    Fill(item, language, ref n);
            else
                Fill(value, language, ref n);
        }
    }
}
