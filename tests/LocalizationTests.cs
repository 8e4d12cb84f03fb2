/*
 * Checks the localization manager and the Arabic text fixer. The first test loads a language,
 * reads messages with and without a default, then loads an unknown language to see the fallback.
 * The other tests feed Arabic strings to ArabicFixer.Fix and compare the results with presentation
 * forms in reversed order, while its flags toggle diacritics and digit conversion.
 */
using Alrafen;
using Alrafen.I18n;
using Xunit;

namespace Tests
{
    public class LocalizationTests : WorldTest
    {
        [Fact]
        public void LoadsALanguageFileAndFallsBackToEnglish()
        {
            StartMainGame();
            LocalizationManager localization = Comp.MainGame.localizationManager;
            string loaded = null;
            // The LanguageLoaded notification carries the name of the language actually loaded,
            // which is how the fallback shows.
            Notifications<string>.AddListener("LanguageLoaded", language => loaded = language);

            localization.LoadLanguage("French");
            Assert.Equal("French", loaded);
            Assert.Equal("Bonjour", localization.GetMessage("hello"));
            Assert.Equal("Au revoir", localization.GetMessage("bye", "x"));
            // A missing key returns the given default, or null when none is passed.
            Assert.Equal("x", localization.GetMessage("unknown", "x"));
            Assert.Null(localization.GetMessage("unknown"));

            // An unknown language falls back to English, which here has no "hello" entry.
            localization.LoadLanguage("Klingon");
            Assert.Equal("English", loaded);
            Assert.Equal("English", localization.Language);
            Assert.Null(localization.GetMessage("hello"));
        }

        [Fact]
        public void ArabicLettersTakeTheirFormsForTheirPlaceReversed()
        {
            // beh yeh teh: initial, medial, final
            Assert.Equal("\uFE96\uFEF4\uFE91", ArabicFixer.Fix("\u0628\u064A\u062A"));
            // seen, lam-alef (final), meem (isolated after alef)
            Assert.Equal("\uFEE1\uFEFC\uFEB3", ArabicFixer.Fix("\u0633\u0644\u0627\u0645"));
            // A lam followed by an alef becomes a single code point.
            Assert.Equal("\uFEFB", ArabicFixer.Fix("\u0644\u0627"));
            // beh dal beh: dal joins only the letter before, so the last beh stands alone
            Assert.Equal("\uFE8F\uFEAA\uFE91", ArabicFixer.Fix("\u0628\u062F\u0628"));
        }

        [Fact]
        public void TashkeelIsDroppedOrKeptWithoutBreakingTheJoining()
        {
            string withFatha = "\u0628\u064E\u064A\u062A";
            // Diacritics are dropped by default and do not break the joining of the letters around
            // them; with the flags shown they stay in place.
            Assert.Equal("\uFE96\uFEF4\uFE91", ArabicFixer.Fix(withFatha));
            Assert.Equal("\uFE96\uFEF4\u064E\uFE91", ArabicFixer.Fix(withFatha, true, false));
            // A shadda followed by a fatha merges into one code point.
            Assert.Equal("\uFE96\uFEF4\uFC60\uFE91", ArabicFixer.Fix("\u0628\u0651\u064E\u064A\u062A", true, true, false));
        }

        [Fact]
        public void LatinWordsAndNumbersKeepTheirOrderAndDigitsBecomeArabicIndic()
        {
            // The Latin word and the number keep their left-to-right order inside the reversed
            // line, and by default the digits become Arabic-Indic ones.
            Assert.Equal("\u0661\u0662 abc \uFE96\uFEF4\uFE91", ArabicFixer.Fix("\u0628\u064A\u062A abc 12"));
            // With both flags off the digits stay ASCII.
            Assert.Equal("12 \uFE96\uFEF4\uFE91", ArabicFixer.Fix("\u0628\u064A\u062A 12", false, false));
        }
    }
}
