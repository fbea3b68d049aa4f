/*
 * Checks the registration email rule and how the translation text is parsed into keys.
 */
using VCLocalization;
using Xunit;

// The engine stand-in is one process-wide loop: tests that run its frames must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LoginRulesTests
{
    [Theory]
    [InlineData("player@poker.example", true)]
    [InlineData("two..dots@poker.example", false)]
    [InlineData("", false)]
    public void RegistrationEmailCheck(string email, bool valid)
    {
        Assert.Equal(valid, new RegexUtilities().IsValidEmail(email));
    }

    [Fact]
    public void TranslationSkipsCommentsKeepsFirstKeyAndUnescapesNewlines()
    {
        var translation = new Translation();
        // Parsing splits each line at its first '=', so IDS_B is "x=y". It keeps the first IDS_A,
        // turns \n into a newline and skips the line without '='. A key that is missing, such as
        // the comment's, comes back unchanged.
        translation.Parse("# comment=ignored\nIDS_A=first\\nline\nIDS_A=second\nno separator\nIDS_B=x=y");

        Assert.Equal("first\nline", translation.GetTranslation("IDS_A"));
        Assert.Equal("x=y", translation.GetTranslation("IDS_B"));
        Assert.Equal("# comment", translation.GetTranslation("# comment"));
        Assert.Equal("IDS_MISSING", translation.GetTranslation("IDS_MISSING"));
    }
}
