-- Minonex_WVH_Configuration's e-mail template kinds with their default subject and text. The
-- installer gives the ISP its own copy of each 'Reseller' one (ConfigurationDBInstaller
-- .AddEmailTemplatesForISP); the names are those the edit pages know (add_reseller, delete_reseller,
-- add_org, delete_org on the ISP's and resellers' pages; add_user, delete_user on a site's), and the
-- $ words those the pages list for each, filled in when the mail is sent.
USE Minonex_WVH_Configuration
GO
INSERT INTO TemplateType (Name, DisplayName, Description, Type, Subject, Data)
VALUES (N'add_reseller', N'New reseller',
	N'Sent to the administrator of a new reseller with the login details',
	N'Reseller', N'Your reseller account $NewResellerName at $MyOrg',
N'Hello,

$MyOrg has opened the reseller account $NewResellerName for you.

Control panel: $CPServers
Login: $Login
Password: $Password

Please change the password after your first login.

$MyOrg')
GO
INSERT INTO TemplateType (Name, DisplayName, Description, Type, Subject, Data)
VALUES (N'delete_reseller', N'Reseller removed',
	N'Sent to the administrator of a reseller when the reseller is removed',
	N'Reseller', N'Your reseller account $ResellerName has been removed',
N'Hello,

The reseller account $ResellerName, with its sites and users, has been removed by $MyOrg.

$MyOrg')
GO
INSERT INTO TemplateType (Name, DisplayName, Description, Type, Subject, Data)
VALUES (N'add_org', N'New site',
	N'Sent to the administrator of a new site with the login details',
	N'Reseller', N'Your site $NewSiteName at $MyOrg',
N'Hello,

$MyOrg has set up the site $NewSiteName for you.

Control panel: $CPServers
Login: $Login
Password: $Password

Please change the password after your first login.

$MyOrg')
GO
INSERT INTO TemplateType (Name, DisplayName, Description, Type, Subject, Data)
VALUES (N'delete_org', N'Site removed',
	N'Sent to the administrator of a site when the site is removed',
	N'Reseller', N'Your site $OrgName has been removed',
N'Hello,

The site $OrgName, with its users and services, has been removed by $MyOrg.

$MyOrg')
GO
INSERT INTO TemplateType (Name, DisplayName, Description, Type, Subject, Data)
VALUES (N'add_user', N'New user',
	N'Sent to a new user of the site with the login details',
	N'Organization', N'Your account $NewUserName at $MyOrg',
N'Hello,

An account has been opened for you at $MyOrg.

Control panel: $CPServers
Login: $Login
Password: $Password

Please change the password after your first login.

$MyOrg')
GO
INSERT INTO TemplateType (Name, DisplayName, Description, Type, Subject, Data)
VALUES (N'delete_user', N'User removed',
	N'Sent to a user of the site when the account is removed',
	N'Organization', N'Your account $UserName at $MyOrg has been removed',
N'Hello,

Your account $UserName has been removed by $MyOrg.

$MyOrg')
GO
