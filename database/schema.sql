-- Database of the whole program: membership (prefix EvvilioCN_SysMembership_) and DevTemplate (prefix va_).
-- Blocks are split by GO lines. CREATE PROCEDURE / CREATE FUNCTION blocks are named SQL bodies that the
-- SQL Server stand-in runs with the caller's parameters (SET @x = expr and RETURN expr may be used,
-- {@Name} and {@Name:default} put a parameter's text into the SQL); every other block creates or fills
-- the database when it is new. PageURL compares without case, as under SQL Server's default collation.

CREATE TABLE EvvilioCN_SysMembership_Users (
  UserID VARCHAR(20) PRIMARY KEY, Password VARCHAR(50), Nickname VARCHAR(50), Email VARCHAR(50),
  CreateTime DATETIME, Remark VARCHAR(500), LastLoginTime DATETIME, LastLoginIP VARCHAR(20),
  LoginCount INT DEFAULT 0, State TINYINT DEFAULT 1, EmployeeNo VARCHAR(50), ShopPriv VARCHAR(1) DEFAULT '1');
CREATE TABLE EvvilioCN_SysMembership_Roles (
  RoleID INTEGER PRIMARY KEY AUTOINCREMENT, RoleName VARCHAR(50), RoleDesc VARCHAR(200), SortIndex INT,
  StateFlag INT, HasGlobalDataPrivs VARCHAR(1) DEFAULT '0');
CREATE TABLE EvvilioCN_SysMembership_User_R_Role (UserID VARCHAR(20), RoleID INT);
CREATE TABLE EvvilioCN_SysMembership_Modules (
  ModuleID INTEGER PRIMARY KEY AUTOINCREMENT, ModuleName VARCHAR(50), SortIndex INT, Icon VARCHAR(50));
CREATE TABLE EvvilioCN_SysMembership_Privileges (
  PrivilegeID INTEGER PRIMARY KEY AUTOINCREMENT, ModuleID INT, ParentID INT, PrivilegePath VARCHAR(300),
  PrivilegeDepth INT, IsLeaf INT, PrivilegeName VARCHAR(50), PrivilegeDesc VARCHAR(200), PageURL VARCHAR(300) COLLATE NOCASE,
  BtnID VARCHAR(200), PrivilegeType INT, DefaultPageURL VARCHAR(300), Target VARCHAR(50), StateFlag INT,
  Icon VARCHAR(50), GroupNum INT, IsDevPriv INT, SortIndex INT);
CREATE TABLE EvvilioCN_SysMembership_Role_R_Privilege (RoleID INT, ModuleID INT, PrivilegeID INT);
CREATE TABLE EvvilioCN_SysMembership_CommonPages (RecordID INTEGER PRIMARY KEY AUTOINCREMENT, PageURL VARCHAR(300));

CREATE TABLE va_Shop_Dict (Shop_Code VARCHAR(20) PRIMARY KEY, Shop_Name VARCHAR(50), Status VARCHAR(1));
CREATE TABLE va_Employee_CanLogin_Shops (Employee_Code VARCHAR(50), Shop_Code VARCHAR(20));
CREATE TABLE va_Departments (DepartmentID INTEGER PRIMARY KEY AUTOINCREMENT, DepartmentName VARCHAR(50));
CREATE TABLE va_Employees (
  EmployeeID INTEGER PRIMARY KEY AUTOINCREMENT, Name VARCHAR(50), Sex VARCHAR(10), Age INT, BirthDate DATETIME,
  Salary DECIMAL(18,2), Country VARCHAR(50), Province VARCHAR(50), City VARCHAR(50), Area VARCHAR(50),
  Address VARCHAR(200), PostalCode VARCHAR(20), Mobile VARCHAR(50), Phone VARCHAR(50), Status VARCHAR(10),
  Email VARCHAR(50), Remark VARCHAR(500), Department VARCHAR(50), ContactMan VARCHAR(50),
  Employee_Code VARCHAR(50), Employee_Name VARCHAR(50), Shop_Code VARCHAR(20));

-- The first administrator: user id administrator, password admin@123 (stored as its MD5, as the sign-in checks it).
INSERT INTO EvvilioCN_SysMembership_Roles (RoleName, RoleDesc, SortIndex, StateFlag, HasGlobalDataPrivs)
  VALUES ('administrators', '超级管理员', 1, 1, '1');
INSERT INTO EvvilioCN_SysMembership_Users (UserID, Password, Nickname, Email, CreateTime, Remark, LastLoginTime, LastLoginIP, LoginCount, State, EmployeeNo, ShopPriv)
  VALUES ('administrator', 'E6E061838856BF47E1DE730719FB2609', '管理员', '', '2026-01-01 00:00:00', '', '2026-01-01 00:00:00', '127.0.0.1', 0, 1, '0000', '2');
INSERT INTO EvvilioCN_SysMembership_User_R_Role (UserID, RoleID) VALUES ('administrator', 1);
INSERT INTO EvvilioCN_SysMembership_CommonPages (PageURL) VALUES ('/changeselfpassword.aspx');
INSERT INTO va_Shop_Dict (Shop_Code, Shop_Name, Status) VALUES ('000', '总部', '1'), ('001', '一号店', '1');
INSERT INTO va_Departments (DepartmentName) VALUES ('行政部'), ('财务部'), ('销售部');
INSERT INTO va_Employees (Name, Sex, Age, BirthDate, Salary, Status, Department, Employee_Code, Employee_Name, Shop_Code)
  VALUES ('管理员', '男', 30, '1996-01-01 00:00:00', 5000, '1', '行政部', '0000', '管理员', '000'),
  ('张三', '男', 25, '2001-01-01 00:00:00', 3000, '1', '销售部', '0001', '张三', '001');
GO

CREATE FUNCTION EvvilioCN_SysMembership_GetUserRoles(@UserID) AS
SELECT group_concat(r.RoleName, ',') FROM EvvilioCN_SysMembership_User_R_Role ur
  INNER JOIN EvvilioCN_SysMembership_Roles r ON ur.RoleID = r.RoleID WHERE ur.UserID = @UserID
GO

CREATE PROCEDURE EvvilioCN_SysMembership_AddModule AS
INSERT INTO EvvilioCN_SysMembership_Modules (ModuleName, SortIndex, Icon)
  VALUES (@ModuleName, (SELECT IFNULL(MAX(SortIndex), 0) + 1 FROM EvvilioCN_SysMembership_Modules), @Icon)
GO

CREATE PROCEDURE EvvilioCN_SysMembership_AddRole AS
INSERT INTO EvvilioCN_SysMembership_Roles (RoleName, RoleDesc, SortIndex, StateFlag, HasGlobalDataPrivs)
  VALUES (@RoleName, @RoleDesc, (SELECT IFNULL(MAX(SortIndex), 0) + 1 FROM EvvilioCN_SysMembership_Roles), @StateFlag, '0')
GO

CREATE PROCEDURE EvvilioCN_SysMembership_AddPrivilege AS
-- A button privilege (type 3) carries its page's URL, which UpdatePrivilege's cascade from a page keeps.
SET @Path = IFNULL((SELECT PrivilegePath || PrivilegeID || ',' FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @ParentID), '0,');
SET @Depth = IFNULL((SELECT PrivilegeDepth + 1 FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @ParentID), 1);
INSERT INTO EvvilioCN_SysMembership_Privileges (ModuleID, ParentID, PrivilegePath, PrivilegeDepth, IsLeaf, PrivilegeName, PrivilegeDesc,
  PageURL, BtnID, PrivilegeType, DefaultPageURL, Target, StateFlag, Icon, GroupNum, IsDevPriv, SortIndex)
  VALUES (@ModuleID, @ParentID, @Path, @Depth, 1, @PrivilegeName, @PrivilegeDesc,
  CASE WHEN @PrivilegeType = 3 THEN (SELECT PageURL FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @ParentID) ELSE @PageURL END,
  @BtnID, @PrivilegeType, @DefaultPageURL,
  @Target, @StateFlag, @Icon, @GroupNum, @IsDevPriv,
  (SELECT IFNULL(MAX(SortIndex), 0) + 1 FROM EvvilioCN_SysMembership_Privileges WHERE ModuleID = @ModuleID AND ParentID = @ParentID));
UPDATE EvvilioCN_SysMembership_Privileges SET IsLeaf = 0 WHERE PrivilegeID = @ParentID
GO

CREATE PROCEDURE EvvilioCN_SysMembership_UpdatePrivilege AS
SET @Path = IFNULL((SELECT PrivilegePath || PrivilegeID || ',' FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @ParentID), '0,');
SET @Depth = IFNULL((SELECT PrivilegeDepth + 1 FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @ParentID), 1);
UPDATE EvvilioCN_SysMembership_Privileges SET ModuleID = @ModuleID, ParentID = @ParentID, PrivilegePath = @Path, PrivilegeDepth = @Depth,
  PrivilegeName = @PrivilegeName, PrivilegeDesc = @PrivilegeDesc, BtnID = @BtnID, PrivilegeType = @PrivilegeType,
  PageURL = CASE WHEN @PrivilegeType = 3 THEN (SELECT PageURL FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @ParentID) ELSE @PageURL END,
  DefaultPageURL = @DefaultPageURL, Target = @Target, StateFlag = @StateFlag, Icon = @Icon, GroupNum = @GroupNum, IsDevPriv = @IsDevPriv
  WHERE PrivilegeID = @PrivilegeID;
UPDATE EvvilioCN_SysMembership_Privileges SET IsLeaf = 0 WHERE PrivilegeID = @ParentID
GO

CREATE PROCEDURE EvvilioCN_SysMembership_DeletePrivilege AS
DELETE FROM EvvilioCN_SysMembership_Role_R_Privilege WHERE PrivilegeID IN (
  WITH RECURSIVE t(id) AS (SELECT @PrivilegeID UNION ALL SELECT p.PrivilegeID FROM EvvilioCN_SysMembership_Privileges p JOIN t ON p.ParentID = t.id)
  SELECT id FROM t);
DELETE FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID IN (
  WITH RECURSIVE t(id) AS (SELECT @PrivilegeID UNION ALL SELECT p.PrivilegeID FROM EvvilioCN_SysMembership_Privileges p JOIN t ON p.ParentID = t.id)
  SELECT id FROM t)
GO

CREATE PROCEDURE EvvilioCN_SysMembership_GetPrivilegeAllParentNodes AS
WITH RECURSIVE t(id, lvl) AS (SELECT @PrivilegeID, 0 UNION ALL
  SELECT p.ParentID, t.lvl + 1 FROM EvvilioCN_SysMembership_Privileges p JOIN t ON p.PrivilegeID = t.id WHERE p.ParentID <> 0)
SELECT p.* FROM t INNER JOIN EvvilioCN_SysMembership_Privileges p ON p.PrivilegeID = t.id ORDER BY t.lvl DESC
GO

CREATE PROCEDURE EvvilioCN_SysMembership_PrivilegeSort AS
SET @Mine = (SELECT SortIndex FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @PrivilegeID);
SET @Module = (SELECT ModuleID FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @PrivilegeID);
SET @Other = CASE WHEN @CmdName = 'Up'
  THEN (SELECT PrivilegeID FROM EvvilioCN_SysMembership_Privileges WHERE ModuleID = @Module AND ParentID = @ParentID AND SortIndex < @Mine ORDER BY SortIndex DESC LIMIT 1)
  ELSE (SELECT PrivilegeID FROM EvvilioCN_SysMembership_Privileges WHERE ModuleID = @Module AND ParentID = @ParentID AND SortIndex > @Mine ORDER BY SortIndex ASC LIMIT 1) END;
SET @OtherIndex = (SELECT SortIndex FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @Other);
UPDATE EvvilioCN_SysMembership_Privileges SET SortIndex = @OtherIndex WHERE PrivilegeID = @PrivilegeID AND @Other IS NOT NULL;
UPDATE EvvilioCN_SysMembership_Privileges SET SortIndex = @Mine WHERE PrivilegeID = @Other
GO

CREATE PROCEDURE EvvilioCN_SysMembership_MovePrivilegeBetweenModules AS
UPDATE EvvilioCN_SysMembership_Role_R_Privilege SET ModuleID = @TargetModuleID WHERE PrivilegeID IN (
  WITH RECURSIVE t(id) AS (SELECT @PrivilegeID UNION ALL SELECT p.PrivilegeID FROM EvvilioCN_SysMembership_Privileges p JOIN t ON p.ParentID = t.id)
  SELECT id FROM t);
UPDATE EvvilioCN_SysMembership_Privileges SET ModuleID = @TargetModuleID WHERE PrivilegeID IN (
  WITH RECURSIVE t(id) AS (SELECT @PrivilegeID UNION ALL SELECT p.PrivilegeID FROM EvvilioCN_SysMembership_Privileges p JOIN t ON p.ParentID = t.id)
  SELECT id FROM t);
SET @Path = IFNULL((SELECT PrivilegePath || PrivilegeID || ',' FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @TargetParentID), '0,');
SET @Depth = IFNULL((SELECT PrivilegeDepth + 1 FROM EvvilioCN_SysMembership_Privileges WHERE PrivilegeID = @TargetParentID), 1);
SET @Sort = (SELECT IFNULL(MAX(SortIndex), 0) + 1 FROM EvvilioCN_SysMembership_Privileges WHERE ModuleID = @TargetModuleID AND ParentID = @TargetParentID);
UPDATE EvvilioCN_SysMembership_Privileges SET ParentID = @TargetParentID, PrivilegePath = @Path, PrivilegeDepth = @Depth, SortIndex = @Sort
  WHERE PrivilegeID = @PrivilegeID;
UPDATE EvvilioCN_SysMembership_Privileges SET IsLeaf = 0 WHERE PrivilegeID = @TargetParentID
GO

CREATE PROCEDURE va_Pager201301 AS
SELECT * FROM {@TableName} WHERE {@SqlFilter:1=1} ORDER BY {@OrderBy:{@KeyFieldName} DESC}
  LIMIT @PageSize OFFSET (@PageIndex - 1) * @PageSize
