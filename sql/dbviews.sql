-- Minonex_WVH_Configuration's views, which the Power Tools back end (059) selects from: a tool
-- offered to an OU, or installed on a site, with its type's columns; InstanceCount is how many
-- of that type the OU has installed.
USE Minonex_WVH_Configuration
GO
CREATE VIEW PowerToolView AS
SELECT pt.PTID, pt.TypeID, pt.OUID, t.Name, t.Version, t.DisplayName, t.Description,
	t.IconMimeType, t.URL, t.Status,
	(SELECT COUNT(*) FROM PowerToolInstance i WHERE i.OUID = pt.OUID AND i.TypeID = pt.TypeID) AS InstanceCount
FROM PowerTool pt
	JOIN PowerToolType t ON t.TypeID = pt.TypeID
GO
CREATE VIEW PowerToolInstanceView AS
SELECT i.InstanceID, i.TypeID, i.OUID, i.OUName, i.InstanceDescription, i.InstanceData,
	t.Name, t.Version, t.DisplayName, t.Description, t.IconMimeType, t.URL, t.Status, t.Data
FROM PowerToolInstance i
	JOIN PowerToolType t ON t.TypeID = i.TypeID
GO
