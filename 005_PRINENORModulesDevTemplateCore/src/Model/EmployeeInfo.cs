/*
 * Holds one employee's record as a plain mutable data object, with personal details, pay, address,
 * contact data, department and a free-text remark. Each public property reads and writes its own
 * private backing field, and no property checks or derives its value from another. Every string
 * property reads back as string.Empty instead of null, so callers can use the text without null
 * checks. Clone builds a separate copy by passing each public property through its setter, so the
 * copy sees the same values through the getters.
 */
using System;
using PRINENOR.Modules.DevTemplate.Core.Enums;

namespace PRINENOR.Modules.DevTemplate.Core.Model
{
    /// <summary>
    /// The Serializable attribute lets runtime serializers that honour it write the private backing
    /// fields, so a string field that was never set can stay null in serialized data even though
    /// its getter reports an empty string.
    /// </summary>
    [Serializable]
    public class EmployeeInfo
    {
        /// <summary>
        /// Defaults to 0 until set; nothing here enforces uniqueness or a positive value.
        /// </summary>
        private int _EmployeeID;
        /// <summary>
        /// 员工编号
        /// </summary>
        public int EmployeeID
        {
            get
            {
                return _EmployeeID;
            }
            set
            {
                _EmployeeID = value;
            }
        }
 
        /// <summary>
        /// Holds null until a caller sets it; the getter below hides that null from readers.
        /// </summary>
        private string _Name;
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name
        {
            get
            {
                // The same null-to-empty rule repeats in every string getter of this class, for
                // example an unset Name reads as "" rather than null, while the setter still
                // stores null if it is given null.
                if (_Name == null)
                {
                    return string.Empty;
                }
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        private string _Sex;
        /// <summary>
        /// 性别
        /// </summary>
        public string Sex
        {
            get
            {
                if (_Sex == null)
                {
                    return string.Empty;
                }
                return _Sex;
            }
            set
            {
                _Sex = value;
            }
        }
        
        /// <summary>
        /// Age is stored on its own and is not computed from BirthDate, so setting one never
        /// updates the other and the two can disagree.
        /// </summary>
        private int _Age;
        /// <summary>
        /// 年龄
        /// </summary>
        public int Age
        {
            get
            {
                return _Age;
            }
            set
            {
                _Age = value;
            }
        }
        
        /// <summary>
        /// An unset BirthDate holds DateTime's default value, DateTime.MinValue, rather than null,
        /// because DateTime is a value type.
        /// </summary>
        private DateTime _BirthDate;
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime BirthDate
        {
            get
            {
                return _BirthDate;
            }
            set
            {
                _BirthDate = value;
            }
        }
        
        /// <summary>
        /// A decimal with no range check, so zero and negative amounts are accepted as given.
        /// </summary>
        private decimal _Salary;
        /// <summary>
        /// 薪水
        /// </summary>
        public decimal Salary
        {
            get
            {
                return _Salary;
            }
            set
            {
                _Salary = value;
            }
        }
        
        private string _Country;
        /// <summary>
        /// 国家
        /// </summary>
        public string Country
        {
            get
            {
                if (_Country == null)
                {
                    return string.Empty;
                }
                return _Country;
            }
            set
            {
                _Country = value;
            }
        }

        private string _Province;
        /// <summary>
        /// 省份
        /// </summary>
        public string Province
        {
            get
            {
                if (_Province == null)
                {
                    return string.Empty;
                }
                return _Province;
            }
            set
            {
                _Province = value;
            }
        }

        private string _City;
        /// <summary>
        /// 城市
        /// </summary>
        public string City
        {
            get
            {
                if (_City == null)
                {
                    return string.Empty;
                }
                return _City;
            }
            set
            {
                _City = value;
            }
        }

        private string _Area;
        /// <summary>
        /// 市区
        /// </summary>
        public string Area
        {
            get
            {
                if (_Area == null)
                {
                    return string.Empty;
                }
                return _Area;
            }
            set
            {
                _Area = value;
            }
        }

        private string _Address;
        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            get
            {
                if (_Address == null)
                {
                    return string.Empty;
                }
                return _Address;
            }
            set
            {
                _Address = value;
            }
        }

        private string _PostalCode;
        /// <summary>
        /// 邮政编码
        /// </summary>
        public string PostalCode
        {
            get
            {
                if (_PostalCode == null)
                {
                    return string.Empty;
                }
                return _PostalCode;
            }
            set
            {
                _PostalCode = value;
            }
        }

        private string _Mobile;
        /// <summary>
        /// 移动电话
        /// </summary>
        public string Mobile
        {
            get
            {
                if (_Mobile == null)
                {
                    return string.Empty;
                }
                return _Mobile;
            }
            set
            {
                _Mobile = value;
            }
        }

        private string _Phone;
        /// <summary>
        /// 电话
        /// </summary>
        public string Phone
        {
            get
            {
                if (_Phone == null)
                {
                    return string.Empty;
                }
                return _Phone;
            }
            set
            {
                _Phone = value;
            }
        }

        /// <summary>
        /// Status is kept as free text; this class does not convert it to or from the
        /// EmployeeStatus enum, so any string can be stored here.
        /// </summary>
        private string _Status;
        /// <summary>
        /// 在职状态
        /// </summary>
        public string Status
        {
            get
            {
                if (_Status == null)
                {
                    return string.Empty;
                }
                return _Status;
            }
            set
            {
                _Status = value;
            }
        }

        private string _Email;
        /// <summary>
        /// 邮件
        /// </summary>
        public string Email
        {
            get
            {
                if (_Email == null)
                {
                    return string.Empty;
                }
                return _Email;
            }
            set
            {
                _Email = value;
            }
        }

        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                if (_Remark == null)
                {
                    return string.Empty;
                }
                return _Remark;
            }
            set
            {
                _Remark = value;
            }
        }

        private string _Department;
        /// <summary>
        /// 部门
        /// </summary>
        public string Department
        {
            get
            {
                if (_Department == null)
                {
                    return string.Empty;
                }
                return _Department;
            }
            set
            {
                _Department = value;
            }
        }

        private string _ContactMan;
        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactMan
        {
            get
            {
                if (_ContactMan == null)
                {
                    return string.Empty;
                }
                return _ContactMan;
            }
            set
            {
                _ContactMan = value;
            }
        }

        #region 辅助功能
        /// <summary>
        /// Returns a new, independent EmployeeInfo whose public properties read the same as this
        /// one's. Every copied value is a value type or an immutable string, so later changes to
        /// either object never show up in the other. A property added to the class must also be
        /// copied here, or the clone keeps that property's default.
        /// </summary>
        public EmployeeInfo Clone()
        {
            // Starts from an empty instance, so any field not assigned below keeps its default
            // value in the copy.
            EmployeeInfo emp = new EmployeeInfo();
            // Value-type fields such as EmployeeID, Age, BirthDate and Salary are copied by value.
            emp.EmployeeID = this.EmployeeID;
            // Copying through the getter turns a null backing field into "": if this Name was
            // never set, the clone's field holds "" instead of null, though both objects still
            // read back as "".
            emp.Name = this.Name;
            emp.Sex = this.Sex;
            emp.Age = this.Age;
            emp.BirthDate = this.BirthDate;
            emp.Salary = this.Salary;
            emp.Country = this.Country;
            emp.Province = this.Province;
            emp.City = this.City;
            emp.Area = this.Area;
            emp.Address = this.Address;
            emp.PostalCode = this.PostalCode;
            emp.Mobile = this.Mobile;
            emp.Phone = this.Phone;
            // Status is copied as the same text, with no check against the enum values.
            emp.Status = this.Status;
            emp.Email = this.Email;
            emp.Remark = this.Remark;
            emp.Department = this.Department;
            emp.ContactMan = this.ContactMan;
            // The caller gets a fresh object; this instance is not changed by the copy.
            return emp; 
        }
        #endregion

    }
}
