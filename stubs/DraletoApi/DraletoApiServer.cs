// Stand-in for the app's web API: one route for each call of the app's DRALETO.Mobile.Api classes.
using System.Text.Encodings.Web;
using System.Text.Json;
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs.DatabaseDtos;

namespace DraletoApi;

/// <summary>
/// Builds the web API on the store; it listens where --urls says, else on http://127.0.0.1:5080.
/// Bodies are JSON with the DTOs' own (PascalCase) names; a refusal is an error status with a Message.
/// </summary>
public static class DraletoApiServer
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { PropertyNamingPolicy = null, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (builder.Configuration["urls"] == null)
            builder.WebHost.UseUrls("http://127.0.0.1:5080");
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var db = new ApiStore(Seed.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")),
            TimeSpan.FromMinutes(builder.Configuration.GetValue("TokenLifetimeMinutes", 14 * 24 * 60)));
        builder.Services.AddSingleton(db);
        var app = builder.Build();
        var api = app.MapGroup("api");

        api.MapPost("auth/register", (HttpContext c, Credentials r) => db.Open(c, _ => db.Register(r)));
        api.MapPost("auth/login", (HttpContext c, Credentials r) => db.Open(c, _ => db.Login(r)));
        api.MapPost("auth/oauth", (HttpContext c, ProviderLogin r) => db.Open(c, _ => db.Login(r)));
        api.MapPost("auth/forgotpassword", (HttpContext c, Credentials r) => db.Open(c, _ => db.ForgotPassword(r.Email)));

        api.MapPost("user/refreshtoken", (HttpContext c) => db.Run(c, u => db.Issue(u)));
        api.MapGet("user/validatetoken", (HttpContext c) => db.Run(c, u => ApiStore.Done($"The token is valid until {u.TokenExpires:u}.")));
        api.MapGet("user/demographics", (HttpContext c, string language) => db.Run(c, u => db.Demographics(u, language)));
        api.MapPost("user/demographics", (HttpContext c, UserDemographicsDto d) => db.Run(c, u => db.SaveDemographics(u, d)));
        api.MapPost("user/changepassword", (HttpContext c, PasswordChange r) => db.Run(c, u => db.ChangePassword(u, r)));
        api.MapDelete("user", (HttpContext c) => db.Run(c, u => db.DeleteUser(u)));
        api.MapGet("user/recentstats", (HttpContext c) => db.Run(c, u => db.RecentStats(u)));
        api.MapGet("user/profile", (HttpContext c) => db.Run(c, u => new UserProfileDto { UserId = u.Id, UserName = u.Name }));

        api.MapGet("pregnancies", (HttpContext c) => db.Run(c, u => db.Pregnancies(u).ToList()));
        api.MapPost("pregnancies", (HttpContext c, PregnancyDto p) => db.Run(c, u => db.SavePregnancy(u, p)));
        api.MapDelete("pregnancies/{id:guid}", (HttpContext c, Guid id) => db.Run(c, u => db.DeletePregnancy(u, id)));
        api.MapGet("pregnancies/{id:guid}/stats", (HttpContext c, Guid id) => db.Run(c, u => db.WithPregnancy(u, id, db.Stats)));
        api.MapPost("pregnancies/{id:guid}/finish", (HttpContext c, Guid id, string language) => db.Run(c, u => db.WithPregnancy(u, id, p => db.Finish(p, language))));
        api.MapPost("pregnancies/{id:guid}/reactivate", (HttpContext c, Guid id) => db.Run(c, u => db.WithPregnancy(u, id, db.Reactivate)));

        api.MapGet("kicksessions", (HttpContext c, Guid pregnancyId, int skip, int take) => db.Run(c, u => db.KickSessions(u, pregnancyId, skip, take)));
        api.MapPost("kicksessions", (HttpContext c, KickSessionDto s) => db.Run(c, u => db.SaveKickSession(u, s)));
        api.MapDelete("kicksessions/{id:guid}", (HttpContext c, Guid id) => db.Run(c, u => db.DeleteKickSession(u, id)));
        api.MapPost("kicksessions/sync", (HttpContext c, List<KickSessionDto> list) => db.Run(c, u => list.Select(s => db.SaveKickSession(u, s)).OfType<KickSessionDto>().ToList()));

        api.MapPost("surveys/requested", (HttpContext c, SurveyRequestDto r, string language) => db.Run(c, u => db.WithPregnancy(u, r.PregnancyId, p => db.DueSurvey(p, r.SurveyTemplateTriggers, language))));
        api.MapPost("surveys/responses", (HttpContext c, SyncSurveyResponseDto r) => db.Run(c, u => db.SaveSurveyResponses(u, r)));

        api.MapGet("onboardingquestions", (HttpContext c, string language) => db.Open(c, _ => new OnboardingQuestionsResponseDto { OnboardingQuestions = db.Content(language).OnboardingQuestions }));
        api.MapGet("onboardingquestions/responses", (HttpContext c) => db.Run(c, u => u.Answers));
        api.MapGet("public/races", (HttpContext c, string language) => db.Open(c, _ => db.Content(language).Races));
        api.MapGet("public/ethnicities", (HttpContext c, string language) => db.Open(c, _ => db.Content(language).Ethnicities));
        api.MapGet("public/faq", (HttpContext c, string language) => db.Open(c, _ => db.Content(language).Faq));
        api.MapPost("public/feedback", (HttpContext c, FeedbackRequestDto f) => db.Open(c, u => db.SaveFeedback(u, f)));
        api.MapGet("resources", (HttpContext c, string language) => db.Open(c, _ => db.Content(language).Resources));
        api.MapGet("videos", (HttpContext c, string language) => db.Open(c, _ => new VideosResponseDto { VideoCategoryTypes = db.Content(language).Videos }));
        api.MapGet("partners", (HttpContext c, string language) => db.Open(c, _ => new PartnersResponseDto { Partners = db.Content(language).Partners }));
        api.MapGet("babysaves", (HttpContext c, string language) => db.Open(c, _ => db.Content(language).BabySaves));
        api.MapGet("babysaves/{id:guid}", (HttpContext c, Guid id, string language) => db.Open(c, _ => (object)db.Content(language).BabySaves.FirstOrDefault(s => s.Id == id) ?? ApiStore.NotFound("story")));
        api.MapGet("socialshare/app", (HttpContext c, string language) => db.Open(c, _ => db.Content(language).AppShare));
        api.MapGet("socialshare/results", (HttpContext c, int kickCount, string language) => db.Open(c, _ => db.ResultsShare(kickCount, language)));
        api.MapPost("appversion/check", (HttpContext c, AppVersionRequestDto r) => db.Open(c, _ => db.CheckAppVersion(r)));

        api.MapGet("sync/dailymessages", (HttpContext c, string language) => db.Open(c, _ => db.Contents(language).SelectMany(l => l.DailyMessages).ToList()));
        api.MapGet("sync/remindermessages", (HttpContext c) => db.Open(c, _ => db.Contents(null).SelectMany(l => l.ReminderMessages).ToList()));
        api.MapPost("sync/dailymessagehistory", (HttpContext c, List<UserDailyMessageHistoryDto> list) => db.Run(c, u => db.SaveHistory(u, list)));
        return app;
    }
}

/// <summary>
/// Body of the e-mail sign-up, sign-in and password-reset calls.
/// </summary>
public record Credentials(string Email, string Password);

public record ProviderLogin(string Provider, string ProviderUserId, string AccessToken, string AccessTokenSecret);

public record PasswordChange(string Password, string ConfirmPassword);
