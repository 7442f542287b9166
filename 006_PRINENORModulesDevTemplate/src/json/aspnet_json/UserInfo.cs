/*
 * Holds a user name and sex as two string properties for the JSON samples.
 */
namespace PRINENOR.Modules.DevTemplate.json.aspnet_json
{
    public class UserInfo
    {
        public string UserName
        {
            get;
            set;
        }

        public string UserSex
        {
            get;
            set;
        }
    }

}
