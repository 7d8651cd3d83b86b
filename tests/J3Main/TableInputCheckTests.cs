// The input checks of the table classes that call TableBase's format and uniqueness rules
// without their optional arguments: an empty email passes the format check (CustomerContactTable, ProjectTable),
// and a saved row is not its own duplicate (ProjectTable, ProdPackCategoryTable).
using System.Data;
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	public class TableInputCheckTests
	{
		[Fact]
		public void AContactTypedInWithoutEmailIsSaved()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS customer_contact (ccode INT NOT NULL, seq INT NOT NULL, dept_nm VARCHAR(50), name VARCHAR(50), title VARCHAR(50), duty VARCHAR(50), telno VARCHAR(30), hpno VARCHAR(30), faxno VARCHAR(30), email VARCHAR(100), remarks VARCHAR(200), tax_hpno VARCHAR(30), tax_email VARCHAR(100), data_created DATETIME, data_creator INT, data_updater INT, PRIMARY KEY (ccode, seq))");
			CustomerContactTable contacts = new CustomerContactTable(GVar.Db);
			DataRow row = contacts.GetNewRow(GVar.Db.GetEmptyDataTable("customer_contact"));
			row["ccode"] = 637; row["name"] = "박과장"; row["data_creator"] = 1; row["data_updater"] = 1;   // email and tax_email left empty

			Assert.True(contacts.InsertRow(row), contacts.LastInvalidErrField);   // as CustomersSaveWindow saves a new customer's contacts
			Assert.Equal("박과장", TestDb.Scalar("SELECT name FROM customer_contact WHERE ccode = 637 AND email = ''"));

			row["email"] = "park@";   // a mistyped address is still refused
			Assert.False(contacts.IsValidInput(SaveMode.ADDNEW, row));
			Assert.Equal("email", contacts.LastInvalidErrField);
		}

		[Fact]
		public void AnUnchangedProjectWithoutEmailSavesButTakingAnotherProjectsNameIsRefused()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS constrt (code INT PRIMARY KEY, const_name VARCHAR(50), remarks VARCHAR(200), email VARCHAR(50))");
			TestDb.Exec("INSERT INTO constrt VALUES (3701, '본사 신축', '', ''), (3702, '창고 증축', '', '')");
			ProjectTable table = new ProjectTable(GVar.Db);
			DataRow row = GVar.Db.GetDataTable("SELECT * FROM constrt WHERE code = 3701").Rows[0];

			Assert.True(table.IsValidInput(SaveMode.EDIT, row), table.LastInvalidErrField);   // ProjectSaveWindow.IsValid, saved as it was

			row["const_name"] = "창고 증축";
			Assert.False(table.IsValidInput(SaveMode.EDIT, row));
			Assert.Equal(TableBase.InvalidErrorType.DUPLICATED, table.LastInvalidErrCode);
		}

		[Fact]
		public void AnUnchangedPackCategorySavesButANewOneOfTheSameNameIsRefused()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS pack_description (code INT PRIMARY KEY, name VARCHAR(50), remarks VARCHAR(100), data_created DATETIME, data_creator INT, data_updater INT)");
			TestDb.Exec("INSERT INTO pack_description (code, name, remarks) VALUES (3711, '박스포장', '')");
			ProdPackCategoryTable table = new ProdPackCategoryTable(GVar.Db);
			DataTable dt = GVar.Db.GetDataTable("SELECT * FROM pack_description WHERE code = 3711");

			Assert.True(table.IsValidInput(SaveMode.EDIT, dt.Rows[0]), table.LastInvalidErrField);   // ProdPackCategorySaveWindow before UpdateRow

			DataRow added = table.GetNewRow(dt);
			added["name"] = "박스포장";
			Assert.False(table.IsValidInput(SaveMode.ADDNEW, added));
			Assert.Equal(TableBase.InvalidErrorType.DUPLICATED, table.LastInvalidErrCode);
		}
	}
}
