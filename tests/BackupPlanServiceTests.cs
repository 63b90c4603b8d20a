/*
 * Exercises BackupPlanService's Clone, its save-and-read-back of plans, and the
 * BackupPlan.IsDefaultPlan rule. The collection attribute puts these tests in the xUnit collection
 * "Plans and plug-ins", so they never run in parallel with other classes in that collection.
 */
using System.Linq;
using System.Text.RegularExpressions;
using ObsaVio.Backup;
using ObsaVio.Backup.BackupServices;
using Xunit;

namespace Tests
{
    [Collection("Plans and plug-ins")]
    public class BackupPlanServiceTests
    {
        [Fact]
        public void Clone_ChangedCopyLeavesTheOriginal()
        {
            var plan = new BackupPlan();
            plan.Target.Path = "/backups/";
            plan.Target.TransportRootExpression = new Regex("^DropBox:account/");

            // Each change made to the clone is then checked against the original. A clone that
            // shared its Target, Sources or Schedule with the original would fail these checks.
            // The ID and the transport root regex must carry over.
            var clone = BackupPlanService.Clone(plan);
            clone.Target.Path = "/elsewhere/";
            clone.Sources.Single().Set(new BackupFolder { Path = "/data/", Included = true });
            ((IDailyTrigger)(clone.Schedule.Trigger = new DailyTrigger())).Hour = 5;

            Assert.Equal(plan.ID, clone.ID);
            Assert.Matches(clone.Target.TransportRootExpression, "DropBox:account/a");
            Assert.Equal("/backups/", plan.Target.Path);
            Assert.Single(plan.IncludedPaths);
            // A new plan starts with an hourly trigger, and replacing the clone's trigger must
            // leave it in place.
            Assert.IsType<HourlyTrigger>(plan.Schedule.Trigger);
        }

        [Fact]
        public void SavedPlan_ComesBackFromGetBackupPlans()
        {
            var plan = new BackupPlan { PasswordHint = "hint" };
            plan.Target.ID = "/backups/";
            plan.Target.Path = "/backups/saved";

            BackupPlanService.SaveBackupPlan(plan);

            // GetBackupPlans returns every saved plan, including those of other tests, so the plan
            // is found by its ID.
            var saved = BackupPlanService.GetBackupPlans().Single(x => x.ID == plan.ID);
            Assert.Equal("/backups/saved", saved.Target.Path);
            Assert.Equal("hint", saved.PasswordHint);
        }

        [Fact]
        public void NewPlan_IsDefault_UntilASecondFolderIsIncluded()
        {
            var plan = new BackupPlan();
            Assert.True(plan.IsDefaultPlan);

            // The new plan already includes one path; including a second folder ends its default
            // status.
            plan.Sources.Single().Set(new BackupFolder { Path = "/data/", Included = true });

            Assert.False(plan.IsDefaultPlan);
        }
    }
}
