/*
 * Checks validation rules, pregnancy-name joining, time formatting and CSV export directly,
 * without navigating any screen. The TranslationService resolved from the shared AppFixture
 * supplies the expected messages, so they are the same translated strings the rules produce. The
 * cases sit on boundaries: today, the current year, the ends of a range.
 */
using DRALETO.Mobile.Models;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using DRALETO.Mobile.Validation.Rules;
using System;
using System.IO;
using Xunit;

namespace DRALETO.Tests
{
    /// <summary>
    /// The rules the app's forms, lists and exports rest on.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class RuleTests
    {
        private readonly TranslationService _translation;

        public RuleTests(AppFixture app)
        {
            _translation = app.Resolve<TranslationService>();
        }

        [Fact]
        public void DatesAndTimesAcceptOnlyTheirSideOfToday()
        {
            var upcoming = new IsUpcomingDateValidation(_translation);
            // Today is the boundary: the upcoming rule accepts it and the past rule below refuses
            // it.
            Assert.True(upcoming.Check(DateTime.Today));
            Assert.False(upcoming.Check(DateTime.Today.AddDays(-1)));
            Assert.Equal(_translation.Translate("MustBeUpcomingDate"), upcoming.ValidationMessage);

            var past = new IsPastDateValidation(_translation);
            Assert.False(past.Check(DateTime.Today));
            Assert.True(past.Check(DateTime.Today.AddDays(-1)));

            var year = new IsPastYearValidation(_translation);
            Assert.True(year.Check(DateTime.Now.Year.ToString()));
            Assert.False(year.Check((DateTime.Now.Year + 1).ToString()));
            Assert.Equal(_translation.Translate("CannotBeFutureYear"), year.ValidationMessage);
            // ValidationMessage depends on how the last check failed: a future year gives
            // CannotBeFutureYear, while text that is not a year gives InvalidFormat.
            Assert.False(year.Check("soon"));
            Assert.Equal(_translation.Translate("InvalidFormat"), year.ValidationMessage);

            var time = new IsUpcomingTimeValidation(_translation);
            // The time is judged together with the date: midnight passes for tomorrow but not for
            // today.
            Assert.True(time.Check(TimeSpan.Zero, DateTime.Today.AddDays(1)));
            Assert.False(time.Check(TimeSpan.Zero, DateTime.Today));
        }

        [Fact]
        public void NumbersOutsideTheirRangeNameTheNearestFailingValue()
        {
            var range = new IntegerRangeValidation(1, 3, _translation);
            Assert.True(range.Check(3));
            Assert.False(range.Check(4));
            // The message is formatted with the failing value itself, 4 above the range and 0
            // below it.
            Assert.Equal(string.Format(_translation.Translate("GreaterThanError"), 4), range.ValidationMessage);
            Assert.False(range.Check(0));
            Assert.Equal(string.Format(_translation.Translate("LessThanError"), 0), range.ValidationMessage);

            var integer = new IsIntegerValidation(_translation);
            Assert.True(integer.Check("2"));
            // Zero is refused as well as text that is not a number.
            Assert.False(integer.Check("0"));
            Assert.False(integer.Check("two"));

            // The value given to the constructor, -1, is the one value refused.
            var notValue = new IsNotValueValidation<int>(_translation, -1);
            Assert.False(notValue.Check(-1));
            Assert.True(notValue.Check(0));
        }

        [Fact]
        public void PregnancyNamesJoinTheBabiesNames()
        {
            // An empty name list gives the UnknownPregnancy text.
            Assert.Equal(_translation.Translate("UnknownPregnancy"), PregnancyHelper.GetName(_translation, new string[0]));
            Assert.Equal("Ada", PregnancyHelper.GetName(_translation, new[] { "Ada" }));
            // The first name stands alone, a middle name is wrapped by NameListFirstPart and the
            // last by NameListLastPart.
            Assert.Equal("Ada" + string.Format(_translation.Translate("NameListFirstPart"), "Ben") + string.Format(_translation.Translate("NameListLastPart"), "Cy"),
                PregnancyHelper.GetName(_translation, new[] { "Ada", "Ben", "Cy" }));
        }

        [Fact]
        public void TimesShowWholeMinutesAndSeconds()
        {
            // Hours are folded into minutes, so 1:05:07 becomes 65:07; seconds get two digits and
            // minutes do not.
            Assert.Equal("65:07", new TimeSpan(1, 5, 7).ToFormatedTime());
            Assert.Equal("4:03", new TimeSpan(0, 4, 3).ToFormatedTime());
            // Minutes are rounded, with half a minute rounding up: 2:30 gives 3 and 62:29 gives
            // 62.
            Assert.Equal("3", new TimeSpan(0, 2, 30).ToMinutesString());
            Assert.Equal("62", new TimeSpan(1, 2, 29).ToMinutesString());
        }

        [Fact]
        public void CsvFilesHoldOneSheetEachWithHeaderAndRows()
        {
            var data = new CsvDocumentData
            {
                FileName = "kicks.csv",
                Sheets = new[]
                {
                    new CsvSheetData { SheetTitle = "Ada", SheetHeaders = new[] { "Date", "Minutes" }, SheetRows = new[] { new[] { "2026-12-01", "12" }, new[] { "2026-12-02", "9" } } }
                }
            };

            // GenerateCsvFiles returns one file path per sheet.
            var files = new CsvUtility().GenerateCsvFiles(data);

            var file = Assert.Single(files);
            // The file name is the sheet title, an underscore, then the document's FileName.
            Assert.Equal("Ada_kicks.csv", Path.GetFileName(file));
            // The header is the first line, followed by each row's cells joined by commas.
            Assert.Equal(new[] { "Date,Minutes", "2026-12-01,12", "2026-12-02,9" }, File.ReadAllLines(file));
        }
    }
}
