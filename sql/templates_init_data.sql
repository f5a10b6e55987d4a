-- Minonex_WVH_Configuration's e-mail template kinds with their default subject and text. The
-- installer gives the ISP its own copy of each 'Reseller' one (ConfigurationDBInstaller
-- .AddEmailTemplatesForISP); the names are those the edit pages know (add_reseller, delete_reseller,
-- add_org, delete_org on the ISP's and resellers' pages; add_user, delete_user on a site's), and the
-- $ words those the pages list for each, filled in when the mail is sent. At its end, the Power Tools
-- this installation ships.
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
-- The Power Tool this installation ships (powertools/guestbook/1.0, in the archive that the registry's
-- ServiceComponents\powertools\backend archivePath names, type 1 under ServiceComponents\powertools\tools):
-- its type with its description (dsp2.xml's text) and icon, offered to the sites whose plan lists it.
INSERT INTO PowerToolType (Name, Version, DisplayName, Description, IconMimeType, URL, Status, Icon, Data)
VALUES (N'guestbook', N'1.0', N'Guestbook', N'A guestbook where the site''s visitors leave a message', N'image/gif', N'', 1,
	0x47494638396101000100800000000000ffffff21f90401000000002c00000000010001000002024401003b,
N'<dsp>
  <dspDescription>
    <shortname>guestbook</shortname>
    <version>1.0</version>
    <dapiversion>1</dapiversion>
    <dapirelease>0</dapirelease>
    <longname>Guestbook</longname>
    <shortDescription>A guestbook where the site''s visitors leave a message</shortDescription>
    <type>php</type>
    <url></url>
    <option name="url_path" required="yes" insummary="1">
      <title>Folder</title>
      <helpmsg>The folder under the site''s web root (and its address)</helpmsg>
      <SingleInput><default>guestbook</default></SingleInput>
    </option>
    <option name="inst_description" insummary="1">
      <title>Description</title>
      <helpmsg>Left empty, the guestbook''s address</helpmsg>
      <SingleInput><default></default></SingleInput>
    </option>
    <option name="title" reconfigure="1" insummary="1">
      <title>Title</title>
      <SingleInput><default>Guestbook</default></SingleInput>
    </option>
    <option name="dbname" required="yes" insummary="1">
      <title>Database</title>
      <SingleInput><default>guestbook</default></SingleInput>
    </option>
    <option name="dbpass" required="yes">
      <title>Database password</title>
      <helpmsg>The password of the site''s MySQL user</helpmsg>
      <SingleInput password="1"><default></default></SingleInput>
    </option>
    <option name="url_loc" hidden="1"><SingleInput><default></default></SingleInput></option>
    <option name="install_loc" hidden="1"><SingleInput><default></default></SingleInput></option>
    <option name="archive_target" hidden="1"><SingleInput><default>guestbook</default></SingleInput></option>
    <option name="archive_type" install="0"><SingleInput><default>zip</default></SingleInput></option>
    <option name="archive_name" install="0"><SingleInput><default>guestbook.zip</default></SingleInput></option>
  </dspDescription>
</dsp>')
GO
-- The provider (OU 1) offers it: the tools its plans' and the wizards' options list (PowerToolsServiceComponent).
INSERT INTO PowerTool (TypeID, OUID) SELECT TypeID, 1 FROM PowerToolType WHERE Name = N'guestbook'
GO
