using System.Data;
using Evvilio.CN.SysMembership.Components.DAL;

namespace Evvilio.CN.SysMembership.Components
{
    public class Shop
    {
        public static DataTable GetShopDataList(string sqlFilter, string orderBy)
        {
            DAL.Shop dal = new DAL.Shop();
            return dal.GetDataList(sqlFilter, orderBy);
        }
    }
}
