/*
 * Business-layer pass-through that forwards department list queries to the data-access Department
 * created in the constructor, and rewraps any failure with a location prefix.
 */
using System;
using System.Data;

using PRINENOR.Modules.DevTemplate.Core.Model;
using DataAccessObj = PRINENOR.Modules.DevTemplate.Core.DataAccess.Department;

namespace PRINENOR.Modules.DevTemplate.Core.Business
{
	public class Department
	{
		private const string CODE_PATH = "Core.Department.";

		private DataAccessObj departmentObj;
		public Department()
		{
			this.departmentObj = new DataAccessObj();
		}

        public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			try
			{
				return this.departmentObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				// Only ex.Message survives here, placed after the prefix.
				throw new Exception("Core.Department.Department.GetDataList(...):" + ex.Message);
			}
		}
	}
}
