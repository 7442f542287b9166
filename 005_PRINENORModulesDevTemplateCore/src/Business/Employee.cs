/*
 * Business-layer facade over the data-access Employee object created in the constructor. Each
 * public method forwards to one data-access call and rewraps any exception as a new Exception
 * whose message is a location prefix plus the original message. The GetList overloads fetch a
 * DataTable the same way the GetDataList overloads do, then map each row to an EmployeeInfo
 * through the private row converter. The out errors lists are created empty and returned that way,
 * so failures reach callers only as exceptions.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.DevTemplate.Core.Model;
using EntityInfo = PRINENOR.Modules.DevTemplate.Core.Model.EmployeeInfo;
using DataAccessObj = PRINENOR.Modules.DevTemplate.Core.DataAccess.Employee;

namespace PRINENOR.Modules.DevTemplate.Core.Business
{
	public class Employee
	{
		private const string CODE_PATH = "Core.Employee.";

		private DataAccessObj employeeObj;
		public Employee()
		{
			this.employeeObj = new DataAccessObj();
		}

		/// <summary>
		/// On success employeeID holds the new identity from the data-access Insert overload. A
		/// false result with employeeID 0 means no positive identity came back.
		/// </summary>
		public bool Add(EntityInfo entity, out int employeeID, out List<string> errors, params object[] args)
		{
			employeeID = 0;
			errors     = new List<string>();

			try
			{
				return this.employeeObj.Insert(entity, out employeeID);
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.Add(...):" + ex.Message);
			}
		}

		public bool Delete(int employeeID, out List<string> errors, params object[] args)
		{
			errors = new List<string>();

			try
			{
				return this.employeeObj.Delete(employeeID);
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.Delete(...):" + ex.Message);
			}
		}

		/// <summary>
		/// The row to change is chosen by entity.EmployeeID, so the caller must set it. False means
		/// no row matched.
		/// </summary>
		public bool Update(EntityInfo entity, string oldName, out List<string> errors, params object[] args)
		{
			errors = new List<string>();

			try
			{
				return this.employeeObj.Update(entity);
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.Update(...):" + ex.Message);
			}
		}

		public bool ExistsByID(int employeeID)
		{
			try
			{
				return this.employeeObj.ExistsByID(employeeID);
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.ExistsByID(...):" + ex.Message);
			}
		}

		/// <summary>
		/// When no row matches, the data-access layer returns a freshly constructed EmployeeInfo
		/// rather than null.
		/// </summary>
		public EntityInfo GetEntity(int employeeID)
		{
			try
			{
				return this.employeeObj.GetEntity(employeeID);
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.GetEntity(...):" + ex.Message);
			}
		}

		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			try
			{
				return this.employeeObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Paging is delegated to a stored procedure in the data-access layer. The filter must not
		/// begin with WHERE or AND.
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				return this.employeeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Counts rows using the same filter syntax as GetDataList, and the data-access side adds
		/// the WHERE keyword itself.
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				return this.employeeObj.GetDataListCnt(sqlFilter);
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.GetDataListCnt(...):" + ex.Message);
			}
		}

		public List<EntityInfo> GetList(string sqlCondition, string orderBy)
		{
			try
			{
				DataTable dtbTable    = this.employeeObj.GetDataList(sqlCondition, orderBy);
				List<EntityInfo> list = this.ConvertDataTableToEntityList(dtbTable);

				return list;
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.GetList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Uses the same mapping as the unpaged overload, applied only to the rows of the requested
		/// page.
		/// </summary>
		public List<EntityInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				DataTable dtbTable    = this.employeeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
				List<EntityInfo> list = this.ConvertDataTableToEntityList(dtbTable);

				return list;
			}
			catch (Exception ex)
			{
				throw new Exception("Core.Employee.Employee.GetList(...):" + ex.Message);
			}
		}


		/// <summary>
		/// Every row must contain all nineteen named columns, or the DataRow indexer throws
		/// ArgumentException. That and any conversion error propagate to the calling GetList, which
		/// rewraps them.
		/// </summary>
		private List<EntityInfo> ConvertDataTableToEntityList(DataTable dtb)
		{
			List<EntityInfo> list = new List<EntityInfo>();
			EntityInfo entityObj  = null;

			// An empty table yields an empty list, never null.
			for(int i = 0; i < dtb.Rows.Count; i++)
			{
				// A new EmployeeInfo is created per row, so list entries never share an instance.
				entityObj    = new EntityInfo();
				DataRow item = dtb.Rows[i];

				// A DBNull column is skipped, and the property keeps whatever value a new
				// EmployeeInfo starts with. For example, a row with a NULL Salary gives an entity
				// whose Salary is untouched while the non-null columns are filled.
				if(item["EmployeeID"]  != System.DBNull.Value) entityObj.EmployeeID  = Convert.ToInt32(item["EmployeeID"]);
				if(item["Name"]        != System.DBNull.Value) entityObj.Name        = item["Name"].ToString();
				if(item["Sex"]         != System.DBNull.Value) entityObj.Sex         = item["Sex"].ToString();
				if(item["Age"]         != System.DBNull.Value) entityObj.Age         = Convert.ToInt32(item["Age"]);
				if(item["BirthDate"]   != System.DBNull.Value) entityObj.BirthDate   = Convert.ToDateTime(item["BirthDate"]);
				if(item["Salary"]      != System.DBNull.Value) entityObj.Salary      = Convert.ToDecimal(item["Salary"]);
				if(item["Country"]     != System.DBNull.Value) entityObj.Country     = item["Country"].ToString();
				if(item["Province"]    != System.DBNull.Value) entityObj.Province    = item["Province"].ToString();
				if(item["City"]        != System.DBNull.Value) entityObj.City        = item["City"].ToString();
				if(item["Area"]        != System.DBNull.Value) entityObj.Area        = item["Area"].ToString();
				if(item["Address"]     != System.DBNull.Value) entityObj.Address     = item["Address"].ToString();
				if(item["PostalCode"]  != System.DBNull.Value) entityObj.PostalCode  = item["PostalCode"].ToString();
				if(item["Mobile"]      != System.DBNull.Value) entityObj.Mobile      = item["Mobile"].ToString();
				if(item["Phone"]       != System.DBNull.Value) entityObj.Phone       = item["Phone"].ToString();
				if(item["Status"]      != System.DBNull.Value) entityObj.Status      = item["Status"].ToString();
				if(item["Email"]       != System.DBNull.Value) entityObj.Email       = item["Email"].ToString();
				if(item["Remark"]      != System.DBNull.Value) entityObj.Remark      = item["Remark"].ToString();
				if(item["Department"]  != System.DBNull.Value) entityObj.Department  = item["Department"].ToString();
				if(item["ContactMan"]  != System.DBNull.Value) entityObj.ContactMan  = item["ContactMan"].ToString();

				list.Add(entityObj);
			}

			return list;
		}
	}
}
