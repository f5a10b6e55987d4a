-- The Ignite add-on services table in Minonex_WVH_Configuration (the Ignite installer, 044): one
-- row a service type, read by the Ignite back end (038, IgniteTypeData) and IgniteUtil (045), which
-- also adds and removes rows by AspID. AddURL and ManageURL are set for a third party's service.
-- The installer's rollback drops the table.
USE Minonex_WVH_Configuration
GO
CREATE TABLE dbo.IgniteType (
	IgniteID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	AspID nvarchar(64) NOT NULL UNIQUE,
	Caption nvarchar(255) NOT NULL,
	Title nvarchar(255) NOT NULL,
	Description nvarchar(1024) NOT NULL,
	Category nvarchar(64) NOT NULL,
	AddURL nvarchar(1024) NULL,
	ManageURL nvarchar(1024) NULL
)
GO
