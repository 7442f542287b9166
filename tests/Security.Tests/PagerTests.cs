/*
 * Checks the two page-link builders with 25 records at 10 a page: the script-driven one's links
 * and page count, and the reload one's pulling of an out-of-range page back into range.
 */
using PRINENOR.Controls.Pager;
using Xunit;

namespace Security.Tests
{
    public class PagerTests
    {
        [Fact]
        public void AjaxNavigationOfTheSecondOfThreePagesLinksBothNeighbours()
        {
            // 25 records over pages of 10 round up to 3 pages, reported through the out parameter.
            string html = new AjaxCreator().ShowPageNavigation(2, 25, 10, 10, string.Empty, out int pageCount);
            Assert.Equal(3, pageCount);
            Assert.Contains("第 2/3 页", html);
            Assert.Contains("onclick=\"PageTo(1);return false;\">上一页</a>", html);
            Assert.Contains("onclick=\"PageTo(3);return false;\">下一页</a>", html);
            Assert.Contains("<span>2</span>", html);
        }

        [Fact]
        public void ReloadNavigationBringsAPageBeyondTheEndBackToTheLast()
        {
            int currPage = 9;
            // Page 9 goes in by ref and comes back as 3, so the previous link targets page 2 with
            // the suffix appended.
            string html = new Creator(Stlye.Default).ShowPageNavigation(ref currPage, 25, 10, 10, "/list.aspx?", "&status=1");
            Assert.Equal(3, currPage);
            Assert.Contains("href=\"/list.aspx?Page=2&status=1\">上一页</a>", html);
            Assert.Contains("<span>末页</span>", html);
        }
    }
}
