/*
 * Data-access class for the prefixed Employees table. Each method builds parameters, runs one SQL
 * text or stored-procedure call through SQLHelper, and turns the result into a bool, an id, an
 * entity, a count or a DataTable. Public methods rewrap failures with a location prefix, except
 * the filter-check exceptions of the two GetDataList overloads. Most queries use
 * DBConfig.ConnectionString, while the paged list and the count use the inherited ConnectionString
 * field.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.DevTemplate.Core.Model;
using PRINENOR.Modules.DevTemplate.Core.Config;
using System.Data.SqlClient;

namespace PRINENOR.Modules.DevTemplate.Core.DataAccess
{
	public class Employee: DAOBase
	{
		private const string CODE_PATH = "DAL.Employee.";

        /// <summary>
        /// This field is static so the instance SQL field initializers below can concatenate it.
        /// With DBConfig's value, the table name resolves to va_Employees.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
		
		/// <summary>
		/// The trailing SELECT SCOPE_IDENTITY() returns the identity created by this INSERT, which
		/// the out-parameter Insert reads through ExecuteScalar.
		/// </summary>
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Employees(Name,Sex,Age,BirthDate,Salary,Country,Province,City,Area,Address,PostalCode,Mobile,Phone,Status,Email,Remark,Department,ContactMan)VALUES(@Name,@Sex,@Age,@BirthDate,@Salary,@Country,@Province,@City,@Area,@Address,@PostalCode,@Mobile,@Phone,@Status,@Email,@Remark,@Department,@ContactMan);SELECT SCOPE_IDENTITY() AS ID";

		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Employees WHERE EmployeeID=@EmployeeID";
		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Employees SET Name=@Name,Sex=@Sex,Age=@Age,BirthDate=@BirthDate,Salary=@Salary,Country=@Country,Province=@Province,City=@City,Area=@Area,Address=@Address,PostalCode=@PostalCode,Mobile=@Mobile,Phone=@Phone,Status=@Status,Email=@Email,Remark=@Remark,Department=@Department,ContactMan=@ContactMan WHERE EmployeeID=@EmployeeID";
		private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Employees WHERE EmployeeID=@EmployeeID";
		/// <summary>
		/// The existence checks need only one row from these queries, and the selected columns are
		/// ignored.
		/// </summary>
		private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Employees WHERE EmployeeID=@EmployeeID";
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Employees WHERE Name=@Name";
		private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Employees";
        /// <summary>
        /// This query has no WHERE clause, and GetDataListCnt appends one when a filter is given.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Employees";

        /// <summary>
        /// The paged GetDataList calls this procedure with the table name, filter, key column,
        /// sort, page index and page size.
        /// </summary>
        private string PRO_GETLIST = "va_Pager201301";

		/// <summary>
		/// Shared instance state. Insert and Update overwrite it, and the unpaged GetDataList
		/// passes it along, so one instance carries the last entity's parameters into later list
		/// queries.
		/// </summary>
		private SqlParameter[] parms;

		public bool Insert(EmployeeInfo entity)
		{
			try
			{
				this.parms = this.GetParameters(entity);
				int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				// ExecuteNonQuery counts rows changed by the INSERT and the trailing SELECT adds
				// none, so a successful insert gives 1 and returns true.
				return result > 0;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.Employee.Employee.Insert(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 插入，并将插入的记录ID返回
        /// </summary>
        public bool Insert(EmployeeInfo entity, out int employeeID)
        {
            try
            {
                // employeeID is assigned first so the false path has a value. The exception path
                // rethrows, which needs no assignment.
                employeeID   = 0;
                this.parms = this.GetParameters(entity);
                // ExecuteScalar returns the first column of the first row, here SCOPE_IDENTITY,
                // which SQL Server types as numeric and which arrives as a decimal.
                object id = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

                // Null, DBNull or a non-positive value returns false with employeeID 0, while for
                // example 42m converts to 42 and returns true. A value beyond int range throws
                // OverflowException, which is rewrapped below.
                if (id != null && id != DBNull.Value && Convert.ToInt32(id) > 0)
                {
                    employeeID = Convert.ToInt32(id);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Employee.Employee.Insert(...):" + ex.Message);
            }
        }

		/// <summary>
		/// Returns false when no row has this id, since zero rows are affected.
		/// </summary>
		public bool Delete(int employeeID)
		{
			try
			{
				SqlParameter[] parms = this.GetKeyParameter(employeeID);
				int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				return result > 0;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.Employee.Employee.Delete(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Matches on entity.EmployeeID and overwrites all eighteen other columns with the entity's
		/// values, including empty or default ones.
		/// </summary>
		public bool Update(EmployeeInfo entity)
		{
			try
			{
				this.parms = this.GetParameters(entity);
				int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return result > 0;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.Employee.Employee.Update(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Returns true when at least one row matches, so only the first Read is needed.
		/// </summary>
		public bool ExistsByID(int employeeID)
		{
			bool bl = false;

			try
			{
				SqlParameter[] parms = this.GetKeyParameter( employeeID);
				SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
				if (reader.Read())
				{
					bl = true;
				}
				reader.Close();

				return bl;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.Employee.Employee.ExistsByID(...):" + ex.Message);
			}
		}

        /// <summary>
        /// Exact match on Name through a VarChar parameter. Any matching row gives true, so
        /// duplicate names also give true.
        /// </summary>
        public bool ExistsByName(string name)
		{
			bool bl = false;

			try
			{
				SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Name",     SqlDbType.VarChar, name)
				};
                 
				SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
				if (reader.Read())
				{
					bl = true;
				}
				reader.Close();

				return bl;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.Employee.Employee.ExistsByName(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Reads the first matching row into a new EmployeeInfo. With no row, the new object comes
		/// back unchanged rather than null.
		/// </summary>
		public EmployeeInfo GetEntity(int employeeID)
		{
			EmployeeInfo entity = new EmployeeInfo();

            try
            {
                SqlParameter[] parms = this.GetKeyParameter(employeeID);

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Unlike the business-layer row converter, this code has no DBNull checks.
                    // NULL text columns become empty strings because DBNull.ToString returns an
                    // empty string. A NULL in EmployeeID, Age, BirthDate or Salary makes Convert
                    // throw InvalidCastException, which the catch rewraps.
                    entity.EmployeeID     = Convert.ToInt32(reader["EmployeeID"]);
                    entity.Name           = reader["Name"].ToString();
                    entity.Sex            = reader["Sex"].ToString();
                    entity.Age            = Convert.ToInt32(reader["Age"]);
                    entity.BirthDate      = Convert.ToDateTime(reader["BirthDate"]);
                    entity.Salary         = Convert.ToDecimal(reader["Salary"]);
                    entity.Country        = reader["Country"].ToString();
                    entity.Province       = reader["Province"].ToString();
                    entity.City           = reader["City"].ToString();
                    entity.Area           = reader["Area"].ToString();
                    entity.Address        = reader["Address"].ToString();
                    entity.PostalCode     = reader["PostalCode"].ToString();
                    entity.Mobile         = reader["Mobile"].ToString();
                    entity.Phone          = reader["Phone"].ToString();
                    entity.Status         = reader["Status"].ToString();
                    entity.Email          = reader["Email"].ToString();
                    entity.Remark         = reader["Remark"].ToString();
                    entity.Department     = reader["Department"].ToString();
                    entity.ContactMan     = reader["ContactMan"].ToString();
                }
				reader.Close();

				return entity;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.Employee.Employee.GetEntity(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Unpaged listing with the same filter rules as the department query. The filter checks
		/// throw before the try, so their messages carry no location prefix.
		/// </summary>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			sqlFilter      = sqlFilter == null ? string.Empty : sqlFilter;
			string sqlTemp = sqlFilter.ToUpper().Trim();
			if (sqlTemp.StartsWith("WHERE"))
			{
				throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
			}
			if (sqlTemp.StartsWith("AND"))
			{
				throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
			}

			string sql = SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// The 1=1 lets the caller's condition follow AND. For example, filter "Age>30"
				// with orderBy "Name" gives SELECT * FROM va_Employees WHERE 1=1 AND Age>30 ORDER
				// BY Name.
				sql = sql + " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				sql = sql + " ORDER BY " + orderBy;
			}

			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, this.parms);
				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.Employee.Employee.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// The stored procedure does the paging. It receives the filter without a WHERE keyword and
		/// EmployeeID as the key column.
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlTemp = sqlFilter.ToUpper().Trim();
            if (sqlTemp.StartsWith("WHERE"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
            }
            if (sqlTemp.StartsWith("AND"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
            }

            SqlParameter[] prams = new SqlParameter[] 
            { 
                SQLHelper.MakeInParam("@TableName",   SqlDbType.VarChar, Tb_Prefix + @"Employees"),
                SQLHelper.MakeInParam("@SqlFilter",   SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "EmployeeID"),
                SQLHelper.MakeInParam("@OrderBy",     SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex",   SqlDbType.Int,     currPage),
                SQLHelper.MakeInParam("@PageSize",    SqlDbType.Int,     pageSize)
            };
            
            
            DataTable result = null;
            try
            {
                // Reads the public inherited ConnectionString field, which callers can reassign,
                // and takes the procedure's first result set.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure
                    , PRO_GETLIST, prams);

                result = ds.Tables[0];

            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Employee.Employee.GetDataList(...):" + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Counts rows using the same filter syntax. Unlike the list queries, the filter-check
        /// exceptions here are thrown inside the try, so they come back rewrapped with a location
        /// prefix.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlTemp = sqlFilter.ToUpper().Trim();
                if (sqlTemp.StartsWith("WHERE"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
                }
                if (sqlTemp.StartsWith("AND"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // For "Age>30", sql is SELECT COUNT(*) FROM va_Employees WHERE Age>30. With no
                // filter, only a trailing space is added.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                 // COUNT(*) returns an int in SQL Server, which is what the (int) unboxing cast
                 // requires.
                 return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Employee.Employee.GetDataListCnt(...):" + ex.Message);
            }
        }


        private SqlParameter[] GetParameters(EmployeeInfo entity)
		{
			return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@EmployeeID",  SqlDbType.Int,      entity.EmployeeID),
				SQLHelper.MakeInParam("@Name",        SqlDbType.VarChar,  entity.Name),
				SQLHelper.MakeInParam("@Sex",         SqlDbType.VarChar,  entity.Sex),
				SQLHelper.MakeInParam("@Age",         SqlDbType.Int,      entity.Age),
				SQLHelper.MakeInParam("@BirthDate",   SqlDbType.DateTime, entity.BirthDate),
				SQLHelper.MakeInParam("@Salary",      SqlDbType.Decimal,  entity.Salary),
				SQLHelper.MakeInParam("@Country",     SqlDbType.VarChar,  entity.Country),
				SQLHelper.MakeInParam("@Province",    SqlDbType.VarChar,  entity.Province),
				SQLHelper.MakeInParam("@City",        SqlDbType.VarChar,  entity.City),
				SQLHelper.MakeInParam("@Area",        SqlDbType.VarChar,  entity.Area),
				SQLHelper.MakeInParam("@Address",     SqlDbType.VarChar,  entity.Address),
				SQLHelper.MakeInParam("@PostalCode",  SqlDbType.VarChar,  entity.PostalCode),
				SQLHelper.MakeInParam("@Mobile",      SqlDbType.VarChar,  entity.Mobile),
				SQLHelper.MakeInParam("@Phone",       SqlDbType.VarChar,  entity.Phone),
				SQLHelper.MakeInParam("@Status",      SqlDbType.VarChar,  entity.Status),
				SQLHelper.MakeInParam("@Email",       SqlDbType.VarChar,  entity.Email),
				SQLHelper.MakeInParam("@Remark",      SqlDbType.VarChar,  entity.Remark),
				SQLHelper.MakeInParam("@Department",  SqlDbType.VarChar,  entity.Department),
				SQLHelper.MakeInParam("@ContactMan",  SqlDbType.VarChar,  entity.ContactMan)
			};
		}

		/// <summary>
		/// Single int key parameter, shared by Delete, ExistsByID and GetEntity.
		/// </summary>
		private SqlParameter[] GetKeyParameter(int employeeID)
		{
			return new SqlParameter[] 
			{ 
				SQLHelper.MakeInParam("@EmployeeID", SqlDbType.Int, employeeID)
			};
		}
	}
}
