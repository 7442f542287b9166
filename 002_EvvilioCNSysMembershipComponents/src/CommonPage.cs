/*
 * Static front for page URL records: each method makes a fresh DAL.CommonPage object, forwards its
 * arguments, and returns that object's result unchanged, so no state is kept between calls.
 */
using System.Data;
using Evvilio.CN.SysMembership.Components.DAL;

namespace Evvilio.CN.SysMembership.Components
{
    public class CommonPage
    {
        public static DataTable GetCommonPageDataList()
        {
            // The DAL prefix is required because this class has the same name as the data-layer
            // class it wraps.
            DAL.CommonPage dal = new DAL.CommonPage();
            return dal.GetCommonPageDataList();
        }

        public static bool AddCommonPage(string pageURL)
        {
            DAL.CommonPage dal = new DAL.CommonPage();
            return dal.AddCommonPage(pageURL);
        }

        public static bool DeleteCommonPage(int recordID)
        {
            DAL.CommonPage dal = new DAL.CommonPage();
            return dal.DeleteCommonPage(recordID);
        }

        public static bool UpdateCommonPage(int recordID, string pageURL)
        {
            DAL.CommonPage dal = new DAL.CommonPage();
            return dal.UpdateCommonPage(recordID, pageURL);
        }
    }
}
