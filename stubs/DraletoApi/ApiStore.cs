// Stand-in for the app's web API: the in-memory store behind its routes.
using System.Security.Cryptography;
using System.Text.Json;
using DRALETO.DTO;
using DRALETO.DTO.Constants;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;

namespace DraletoApi;

/// <summary>
/// An account: by e-mail and salted password hash, or by a sign-in provider's user id.
/// </summary>
public class User
{
    public int Id;
    public string Email, Salt, Hash, Provider, ProviderUserId;
    public DateTime TokenExpires;
    public UserContactInfoDto Contact;
    public UserSettingsDto Settings;
    public List<OnboardingQuestionResponseDto> Answers = new();
    public List<UserDailyMessageHistoryDto> History = new();
    public string Name => Email ?? $"{Provider}:{ProviderUserId}";
}

/// <summary>
/// Accounts, tokens, pregnancies, kick sessions, survey answers and feedback, kept in memory;
/// every call runs under one lock.
/// </summary>
public class ApiStore(Seed seed, TimeSpan tokenLifetime)
{
    private readonly List<User> _users = new();
    private readonly Dictionary<string, (User User, DateTime Expires)> _tokens = new();
    private readonly Dictionary<Guid, PregnancyDto> _pregnancies = new();
    private readonly Dictionary<Guid, KickSessionDto> _sessions = new();
    public readonly List<SurveyResponseDto> SurveyResponses = new();
    public readonly List<(int? UserId, FeedbackRequestDto Feedback)> Feedback = new();

    public static MobileAppResult Done(string message = null) => new() { WasSuccessful = true, Message = message };

    public static IResult Fail(int status, string message) => Results.Json(MobileAppResult.Fail(message), DraletoApiServer.Json, statusCode: status);

    public static IResult NotFound(string what) => Fail(404, $"There is no such {what}.");

    /// <summary>
    /// Runs work for the user the Bearer token names; a missing, unknown or expired token is refused with 401.
    /// </summary>
    public IResult Run(HttpContext c, Func<User, object> work) => Call(c, work, false);

    /// <summary>
    /// Runs work for anyone; the user is null without a valid token.
    /// </summary>
    public IResult Open(HttpContext c, Func<User, object> work) => Call(c, work, true);

    private IResult Call(HttpContext c, Func<User, object> work, bool open)
    {
        lock (this)
        {
            var header = c.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ") ? header[7..] : null;
            var known = token != null && _tokens.TryGetValue(token, out var t) ? t : default;
            var user = known.Expires > DateTime.UtcNow ? known.User : null;
            if (user == null && !open)
                return Fail(401, token == null ? "Please sign in." : known.User == null ? "The token is not recognised." : "The token has expired.");
            if (user != null)
                user.TokenExpires = known.Expires;
            var result = work(user);
            return result as IResult ?? Results.Text(JsonSerializer.Serialize(result, DraletoApiServer.Json), "application/json");
        }
    }

    public Content Content(string language) => seed.Content.GetValueOrDefault(language?.Split('-')[0].ToLowerInvariant() ?? "en") ?? seed.Content["en"];

    /// <summary>
    /// The content of one language, or of every language when none is named.
    /// </summary>
    public IEnumerable<Content> Contents(string language) => string.IsNullOrEmpty(language) ? seed.Content.Values : new[] { Content(language) };

    private User ByEmail(string email) => _users.FirstOrDefault(u => u.Email != null && string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

    private static string HashOf(string password, string salt) =>
        Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(salt), 10000, HashAlgorithmName.SHA256, 32));

    private static void SetPassword(User u, string password)
    {
        u.Salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
        u.Hash = HashOf(password, u.Salt);
    }

    public UserTokenDto Issue(User u)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        var expires = DateTime.UtcNow.Add(tokenLifetime);
        _tokens[token] = (u, expires);
        return new UserTokenDto { Token = token, ExpirationDate = expires };
    }

    private LoginSuccessDto SignIn(User u) => new() { UserId = u.Id, UserToken = Issue(u) };

    private User Add(User u)
    {
        u.Id = _users.Count == 0 ? 1 : _users.Max(x => x.Id) + 1;
        _users.Add(u);
        return u;
    }

    public object Register(Credentials r)
    {
        if (string.IsNullOrWhiteSpace(r.Email) || string.IsNullOrEmpty(r.Password))
            return Fail(400, "An e-mail address and a password are needed.");
        if (ByEmail(r.Email) != null)
            return Fail(409, "An account with this e-mail address already exists.");
        var user = Add(new User { Email = r.Email.Trim() });
        SetPassword(user, r.Password);
        return SignIn(user);
    }

    public object Login(Credentials r)
    {
        var user = ByEmail(r.Email);
        if (user?.Hash == null || HashOf(r.Password ?? "", user.Salt) != user.Hash)
            return Fail(401, "The e-mail address or the password is not right.");
        return SignIn(user);
    }

    /// <summary>
    /// A provider's account is accepted as it comes; each provider user gets an account of its own.
    /// </summary>
    public object Login(ProviderLogin r)
    {
        if (string.IsNullOrEmpty(r.Provider) || string.IsNullOrEmpty(r.ProviderUserId) || string.IsNullOrEmpty(r.AccessToken))
            return Fail(401, "The sign-in provider gave no account.");
        var user = _users.FirstOrDefault(u => u.Provider == r.Provider && u.ProviderUserId == r.ProviderUserId)
            ?? Add(new User { Provider = r.Provider, ProviderUserId = r.ProviderUserId });
        return SignIn(user);
    }

    /// <summary>
    /// No mail leaves this machine: the reset mail is written to the output.
    /// </summary>
    public object ForgotPassword(string email)
    {
        if (ByEmail(email) != null)
            Console.WriteLine($"Password reset mail to {email}");
        return Done("If an account has this e-mail address, a link to reset its password is on its way.");
    }

    public object ChangePassword(User u, PasswordChange r)
    {
        if (string.IsNullOrEmpty(r.Password))
            return Fail(400, "A password is needed.");
        if (r.Password != r.ConfirmPassword)
            return Fail(400, "The passwords do not match.");
        SetPassword(u, r.Password);
        return Done();
    }

    public object DeleteUser(User u)
    {
        _users.Remove(u);
        foreach (var token in _tokens.Where(t => t.Value.User == u).Select(t => t.Key).ToList())
            _tokens.Remove(token);
        foreach (var p in Pregnancies(u).ToList())
            DeletePregnancy(u, p.Id);
        SurveyResponses.RemoveAll(r => r.UserId == u.Id);
        return true;
    }

    public UserDemographicsDto Demographics(User u, string language) => new()
    {
        UserId = u.Id,
        UserName = u.Name,
        ContactInformation = u.Contact ?? new UserContactInfoDto { UserId = u.Id },
        UserSettings = u.Settings ?? new UserSettingsDto { UserId = u.Id, Language = language },
        OnboardingQuestions = Content(u.Settings?.Language ?? language).OnboardingQuestions,
        OnboardingQuestionResponses = u.Answers
    };

    /// <summary>
    /// Answers replace the earlier answers to the same questions; settings without a research
    /// choice keep the one stored.
    /// </summary>
    public object SaveDemographics(User u, UserDemographicsDto d)
    {
        if (d.ContactInformation != null)
            (u.Contact = d.ContactInformation).UserId = u.Id;
        if (d.UserSettings != null)
        {
            d.UserSettings.ResearchOptIn ??= u.Settings?.ResearchOptIn;
            (u.Settings = d.UserSettings).UserId = u.Id;
        }
        var answers = d.OnboardingQuestionResponses ?? new List<OnboardingQuestionResponseDto>();
        u.Answers.RemoveAll(a => answers.Any(n => n.OnboardingQuestionId == a.OnboardingQuestionId));
        foreach (var a in answers)
        {
            Stamp(a, u);
            a.UserId = u.Id;
            u.Answers.Add(a);
        }
        return Done();
    }

    /// <summary>
    /// Gives a new record an Id and insert time and marks who changed it when.
    /// </summary>
    private static void Stamp(BaseDbObjectDto o, User u, BaseDbObjectDto old = null)
    {
        if (o.Id == Guid.Empty)
            o.Id = Guid.NewGuid();
        if (o.InsertDateUtc == default)
            o.InsertDateUtc = old?.InsertDateUtc ?? DateTime.UtcNow;
        o.UpdateDateUtc = DateTime.UtcNow;
        o.UpdateUserId = u.Id;
    }

    public IEnumerable<PregnancyDto> Pregnancies(User u) => _pregnancies.Values.Where(p => p.UserId == u.Id);

    /// <summary>
    /// Runs work on the user's pregnancy with that id, else answers 404.
    /// </summary>
    public object WithPregnancy(User u, Guid id, Func<PregnancyDto, object> work) =>
        _pregnancies.TryGetValue(id, out var p) && p.UserId == u.Id ? work(p) : NotFound("pregnancy");

    private IEnumerable<KickSessionDto> SessionsOf(Guid pregnancyId) =>
        _sessions.Values.Where(s => s.PregnancyId == pregnancyId).OrderByDescending(s => s.SessionTime);

    /// <summary>
    /// Each baby's averages over the pregnancy's sessions (length in ticks; strength only where
    /// given), with the ten latest sessions.
    /// </summary>
    public PregnancyStatsDto Stats(PregnancyDto p)
    {
        var sessions = SessionsOf(p.Id).ToList();
        return new PregnancyStatsDto
        {
            PregnancyId = p.Id,
            DueDateUtc = p.DueDateUtc,
            FinishedDateUtc = p.FinishedDateUtc,
            RecentKickSessions = sessions.Take(10).ToList(),
            BabyStats = p.Babies.OrderBy(b => b.BabyIndex).Select(b =>
            {
                var kicks = sessions.SelectMany(s => s.BabyKicks).Where(k => k.BabyIndex == b.BabyIndex).ToList();
                var strengths = kicks.Where(k => k.Strength > 0).Select(k => (double)k.Strength).ToList();
                return new BabyStatsDto
                {
                    BabyId = b.Id,
                    BabyName = b.Name,
                    Index = b.BabyIndex,
                    AverageKickSessionLength = kicks.Count == 0 ? 0 : kicks.Average(k => (double)k.TotalTime().Ticks),
                    AverageMovementStrength = strengths.Count == 0 ? null : strengths.Average()
                };
            }).ToList()
        };
    }

    public RecentUserStatsDto RecentStats(User u) => new() { PregnancyStats = Pregnancies(u).Where(p => p.FinishedDateUtc == null).Select(Stats).ToList() };

    /// <summary>
    /// Creates or updates by Id; an update keeps the insert time and the finish date.
    /// </summary>
    public object SavePregnancy(User u, PregnancyDto p)
    {
        if (_pregnancies.TryGetValue(p.Id, out var old) && old.UserId != u.Id)
            return NotFound("pregnancy");
        Stamp(p, u, old);
        p.UserId = u.Id;
        p.FinishedDateUtc ??= old?.FinishedDateUtc;
        p.Babies ??= new List<BabyDto>();
        foreach (var b in p.Babies)
            Stamp(b, u, old?.Babies.FirstOrDefault(x => x.Id == b.Id));
        _pregnancies[p.Id] = p;
        return Stats(p);
    }

    /// <summary>
    /// Deletes the pregnancy with its kick sessions.
    /// </summary>
    public object DeletePregnancy(User u, Guid id) => WithPregnancy(u, id, p =>
    {
        _pregnancies.Remove(id);
        foreach (var s in SessionsOf(id).ToList())
            _sessions.Remove(s.Id);
        return Done();
    });

    /// <summary>
    /// Finishing again keeps the first finish date; answers with the end-of-pregnancy survey
    /// while it is unanswered.
    /// </summary>
    public object Finish(PregnancyDto p, string language)
    {
        p.FinishedDateUtc ??= DateTime.UtcNow;
        return DueSurvey(p, new[] { SurveyTriggerTypes.PregnancyFinished }, language);
    }

    public object Reactivate(PregnancyDto p)
    {
        p.FinishedDateUtc = null;
        return Stats(p);
    }

    /// <summary>
    /// The first valid survey not yet answered for the pregnancy with a trigger of the given types
    /// that holds: KickSessions when it has at least Value sessions, DaysUntilDueDate when at most
    /// Value days are left, PregnancyFinished once it is finished. The app asks only when a session
    /// or a pregnancy is finished, so a finished session asks for the due-date surveys too.
    /// </summary>
    public RequestedSurveyResponseDto DueSurvey(PregnancyDto p, IEnumerable<int> triggerTypes, string language)
    {
        if (triggerTypes.Contains(SurveyTriggerTypes.KickSessions))
            triggerTypes = triggerTypes.Append(SurveyTriggerTypes.DaysUntilDueDate);
        var now = DateTime.UtcNow;
        var sessions = SessionsOf(p.Id).Count();
        var daysLeft = (p.DueDateUtc.Date - now.Date).TotalDays;
        foreach (var t in Content(language).Surveys.Where(t => !(t.ValidFrom > now) && !(t.ValidTo < now)))
        {
            if (SurveyResponses.Any(r => r.PregnancyId == p.Id && r.SurveyTemplateId == t.Id))
                continue;
            var trigger = t.SurveyTemplateTriggers.FirstOrDefault(x => triggerTypes.Contains(x.SurveyTriggerTypeId) && x.SurveyTriggerTypeId switch
            {
                SurveyTriggerTypes.KickSessions => sessions >= x.Value,
                SurveyTriggerTypes.DaysUntilDueDate => p.FinishedDateUtc == null && daysLeft <= x.Value,
                SurveyTriggerTypes.PregnancyFinished => p.FinishedDateUtc != null,
                _ => false
            });
            if (trigger != null)
                return new RequestedSurveyResponseDto { SurveyTemplate = t, SurveyTemplateTriggerId = trigger.Id };
        }
        return null;
    }

    public object SaveSurveyResponses(User u, SyncSurveyResponseDto r)
    {
        foreach (var response in r.SurveyResponses)
        {
            Stamp(response, u);
            response.UserId = u.Id;
            foreach (var a in response.SurveyResponseAnswers ?? new List<SurveyResponseAnswerDto>())
            {
                Stamp(a, u);
                a.SurveyResponseId = response.Id;
            }
            SurveyResponses.Add(response);
        }
        return Done();
    }

    /// <summary>
    /// A page of the pregnancy's sessions, newest first.
    /// </summary>
    public KickSessionsResponseDto KickSessions(User u, Guid pregnancyId, int skip, int take)
    {
        var all = SessionsOf(pregnancyId).Where(s => s.UserId == u.Id).ToList();
        return new KickSessionsResponseDto { TotalNumberOfSessions = all.Count, KickSessions = all.Skip(skip).Take(take).ToList() };
    }

    /// <summary>
    /// Creates or updates by Id, with the kicks of each baby.
    /// </summary>
    public object SaveKickSession(User u, KickSessionDto s)
    {
        if (_sessions.TryGetValue(s.Id, out var old) && old.UserId != u.Id)
            return NotFound("kick session");
        Stamp(s, u, old);
        s.UserId = u.Id;
        s.BabyKicks ??= new List<BabyKicksDto>();
        foreach (var k in s.BabyKicks)
        {
            Stamp(k, u);
            k.KickSessionId = s.Id;
            k.UserId = u.Id;
        }
        _sessions[s.Id] = s;
        return s;
    }

    public object DeleteKickSession(User u, Guid id) =>
        _sessions.TryGetValue(id, out var s) && s.UserId == u.Id && _sessions.Remove(id) ? Done() : NotFound("kick session");

    /// <summary>
    /// The results text for that many babies: the seed's texts are listed by how many places they have.
    /// </summary>
    public SocialShareResponseDto ResultsShare(int kickCount, string language)
    {
        var c = Content(language);
        return new SocialShareResponseDto { Title = c.ResultsShareTitle, Message = c.ResultsShare[Math.Clamp(kickCount, 0, c.ResultsShare.Count - 1)] };
    }

    /// <summary>
    /// The versions the check answers from: the seed's, until they are set anew.
    /// </summary>
    public AppVersions AppVersions { get; set; } = seed.AppVersions;

    /// <summary>
    /// 1 from the latest version on, 2 down to the oldest supported one, 3 before that.
    /// </summary>
    public int CheckAppVersion(AppVersionRequestDto r) =>
        !Version.TryParse(r.VersionNumber, out var v) || v >= AppVersions.Latest ? AppVersionStatus.Latest
        : v >= AppVersions.OldestSupported ? AppVersionStatus.Supported : AppVersionStatus.Retired;

    /// <summary>
    /// Keeps, for each daily message, the entry shown last; answers with the user's whole history.
    /// </summary>
    public object SaveHistory(User u, List<UserDailyMessageHistoryDto> list)
    {
        foreach (var h in list)
        {
            var old = u.History.FirstOrDefault(x => x.DailyMessageOrderNumber == h.DailyMessageOrderNumber);
            if (old != null && old.LastDateShown > h.LastDateShown)
                continue;
            u.History.Remove(old);
            Stamp(h, u, old);
            h.UserId = u.Id;
            u.History.Add(h);
        }
        return u.History;
    }

    public object SaveFeedback(User u, FeedbackRequestDto f)
    {
        Feedback.Add((u?.Id, f));
        return Done();
    }
}
