/*
 * Tests the paging arithmetic of I_DBNavigator with no database: record count, rows per page and
 * current page, and when OnPageChange fires. A grid is needed only where the page size is fitted
 * to it. Setting RecordViewOnPage or RecordTotalCount moves the current page back into range
 * without firing OnPageChange.
 */
using System.Windows.Forms;
using Xunit;

namespace TalsaNix.Tests
{
    public class NavigatorTests
    {
        // What FormLog/FormCampaign do on first show: count, fit the page to the grid, jump to the last page.
        [Fact]
        public void LastPageOfCountFittedToGrid()
        {
            var grid = new DataGridView { Height = 300, ColumnHeadersHeight = 30 };
            grid.RowTemplate.Height = 27;
            var nav = new I_DBNavigator();
            int changes = 0;
            nav.OnPageChange += () => changes++;

            nav.RecordTotalCount = 45;
            nav.CalcRecordOnPage(grid);
            nav.PageLast(true);

            Assert.Equal(9, nav.RecordViewOnPage);          // (300 - 30) / 27 - 1
            // 45 records at 9 per page make 5 pages; page 5 starts at row (5 − 1) × 9 + 1 = 37 and
            // ends at the total, 45, and the current record 36 is row 37 counted from 0.
            Assert.Equal(5, nav.PageCurrent);
            Assert.Equal(37, nav.StartRowNoOnCurrentPage);
            Assert.Equal(45, nav.MaxRowNoOnCurrentPage);
            Assert.Equal(36, nav.RecordCurrentNo);
            // Counting, fitting and PageLast together raise only one page change, so a form loads
            // its first page just once.
            Assert.Equal(1, changes);
        }

        [Fact]
        public void NextAndPreviousStopAtTheEndsWithoutReload()
        {
            var nav = new I_DBNavigator { RecordViewOnPage = 20, RecordTotalCount = 41 };
            int changes = 0;
            nav.OnPageChange += () => changes++;

            // On page 1 PagePrevious changes nothing and fires no event.
            nav.PagePrevious();
            Assert.Equal(0, changes);
            nav.PageNext(); nav.PageNext(); nav.PageNext();
            Assert.Equal(3, nav.PageCurrent);
            // 41 records at 20 per page make 3 pages: the first two PageNext calls fire, and the
            // third stops at page 3 without a reload; page 3 starts at row 41.
            Assert.Equal(2, changes);
            Assert.Equal(41, nav.StartRowNoOnCurrentPage);
        }

        [Fact]
        public void FewerRecordsOrBiggerPagesKeepThePageInRange()
        {
            var nav = new I_DBNavigator { RecordViewOnPage = 10, RecordTotalCount = 100, PageCurrent = 8 };

            nav.RecordViewOnPage = 25;                      // record 71 stays on the page shown
            // Page 8 at 10 per page starts at record 71; at 25 per page record 71 lies on page 3,
            // which shows rows 51 to 75.
            Assert.Equal(3, nav.PageCurrent);
            nav.RecordTotalCount = 30;                      // after a delete or a filter
            // 30 records at 25 per page leave 2 pages, so page 3 moves back to 2.
            Assert.Equal(2, nav.PageCurrent);
            nav.RecordTotalCount = 0;
            // With no records the page still starts at row 1 rather than 0.
            Assert.Equal(1, nav.StartRowNoOnCurrentPage);
        }
    }
}
