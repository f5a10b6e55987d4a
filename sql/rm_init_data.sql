-- Minonex_ResourceManager's rows that the PE installer's own rows point at: it then adds this
-- machine's Role (RoleTypeId 1; 053's SimpleConnection finds this machine's role by that type),
-- the role's "Base Pool", the "System Resource" (ResourceTypeId 3, quota group 5F671E64-...) and
-- its two unlimited quotas (types EE492E95-... and 874F61AD-...). The tree names those two quota
-- types by id only.
USE Minonex_ResourceManager
GO
INSERT INTO RoleType (Id, Name, Description, CanRegisterServers, CanAllocateResources, HasParent)
VALUES (1, N'ISP', NULL, 1, 1, 0)
GO
INSERT INTO ResourceType (Id, Name, IsDelegatable, IsSystem)
VALUES (3, N'System', 0, 1)
GO
INSERT INTO QuotaGroup (Id, Name, Description, AllowOversell)
VALUES ('5F671E64-B612-42a2-B573-76C96A0D45A1', N'System', NULL, 0)
GO
INSERT INTO QuotaType (Id, QuotaGroupId, ResourceTypeId)
VALUES ('EE492E95-1EC9-4a90-8190-AD1069C303D1', '5F671E64-B612-42a2-B573-76C96A0D45A1', 3)
GO
INSERT INTO QuotaType (Id, QuotaGroupId, ResourceTypeId)
VALUES ('874F61AD-6CE0-4773-932D-01F50B0838BC', '5F671E64-B612-42a2-B573-76C96A0D45A1', 3)
GO
