-- Minonex_Statistic's views: none is read by code in the tree.
USE Minonex_Statistic
GO
