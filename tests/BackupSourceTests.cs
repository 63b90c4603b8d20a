/*
 * Checks how BackupSource answers IsIncluded for a folder (name null) or a file. The answer is
 * true, false, or null for a folder that is only partly selected. Calling Set on a folder replaces
 * every rule beneath it, and ClearSelection leaves nothing included.
 */
using ObsaVio.Backup;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The selection rules of BackupSource, which the customize dialog, the engine and the
    /// restore dialog rest on.
    /// </summary>
    public class BackupSourceTests
    {
        [Fact]
        public void FolderWithAnExcludedFileBeneath_IsPartly_TheFileExcluded_ItsSiblingIncluded()
        {
            var source = new BackupSource();
            source.Set(new BackupFolder { Path = "/data/", Included = true });
            source.Set(new BackupFile { Path = "/data/docs/", Name = "secret.txt", Included = false });

            // /data/ is included but holds an excluded file under docs, so both /data/ and
            // /data/docs/ report null, meaning partly included.
            Assert.Null(source.IsIncluded("/data/", null));
            Assert.Null(source.IsIncluded("/data/docs/", null));
            // The file rule decides secret.txt, while its sibling other.txt takes the inclusion of
            // the folder /data/.
            Assert.False(source.IsIncluded("/data/docs/", "secret.txt"));
            Assert.True(source.IsIncluded("/data/docs/", "other.txt"));
            // A path under no rule is not included.
            Assert.False(source.IsIncluded("/elsewhere/", null));
        }

        [Fact]
        public void SetOnAFolder_DropsTheRulesBeneathIt()
        {
            var source = new BackupSource();
            source.Set(new BackupFolder { Path = "/data/music/", Included = true });
            source.Set(new BackupFile { Path = "/data/", Name = "a.txt", Included = true });

            // Excluding /data/ drops both the included /data/music/ folder rule and the a.txt file
            // rule beneath it.
            source.Set(new BackupFolder { Path = "/data/", Included = false });

            Assert.Empty(source.IncludedPaths);
            Assert.False(source.IsIncluded("/data/", null));
            Assert.False(source.IsIncluded("/data/music/", null));
        }

        [Fact]
        public void ClearSelection_LeavesNothingIncluded()
        {
            var source = new BackupSource();
            source.Set(new BackupFolder { Path = "/data/", Included = true });

            source.ClearSelection();

            Assert.Empty(source.IncludedPaths);
            Assert.False(source.IsIncluded("/data/", "a.txt"));
        }
    }
}
