-- The configuration database's part for the nightly e-mail, which ran as the installer's cronjob
-- user. Neither that job nor anything that reads what this script set up is in the tree, so the
-- script has nothing to create; the installer runs it after templates_init_data.sql.
USE Minonex_WVH_Configuration
GO
