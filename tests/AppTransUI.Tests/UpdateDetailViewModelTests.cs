/*
 * Checks that UpdateDetailViewModel builds Releaselog from only the entries whose Display is true,
 * numbering them from 1 in list order and ending each line with "\n".
 */
using System;
using System.Collections.Generic;
using AppTransUI.Model.Entity;
using AppTransUI.ViewModel;
using Xunit;

namespace AppTransUI.Tests
{
    public class UpdateDetailViewModelTests
    {
        [Fact]
        public void ReleaseLogNumbersOnlyTheShownEntries()
        {
            UpdateInfo info = new UpdateInfo()
            {
                AppVersion = new Version(2, 0),
                ReleaseLogList = new List<ReleaseLog>()
                {
                    new ReleaseLog() { Display = true, Detail = "Faster transfers" },
                    new ReleaseLog() { Display = false, Detail = "Internal change" },
                    new ReleaseLog() { Display = true, Detail = "iOS 9 support" }
                }
            };

            // The hidden middle entry takes no number, so the third entry is numbered 2.
            Assert.Equal("1. Faster transfers\n2. iOS 9 support\n", new UpdateDetailViewModel(info).Releaselog);
        }
    }
}
