-- Minonex_ResourceManager's views, which the RM code (062_Resource) selects from. Each is its table's
-- rows with the rows they point at joined in, every column named after its table and column
-- (PoolIsDefault, PoolRoleId, CapacityDebitPoolId, QuotaTypeName...) as the RM's searches name them,
-- plus the derived columns it reads by name: a resource's parent pool (ParentPoolId/Name), its
-- delegate (ChildId, ChildName, ChildPoolId/Name, ChildRoleId/Name) and its allocations
-- (NumAllocations). Role_View gives a role's parent as ParentId, which RoleCollection searches by.
USE Minonex_ResourceManager
GO
CREATE VIEW Role_View AS
SELECT r.Id AS RoleId, r.Name AS RoleName, r.RoleData AS RoleRoleData, r.ParentId AS ParentId,
	rt.Id AS RoleTypeId, rt.Name AS RoleTypeName, rt.Description AS RoleTypeDescription,
	rt.CanRegisterServers AS RoleTypeCanRegisterServers,
	rt.CanAllocateResources AS RoleTypeCanAllocateResources, rt.HasParent AS RoleTypeHasParent
FROM Role r
	JOIN RoleType rt ON rt.Id = r.RoleTypeId
GO
CREATE VIEW Pool_View AS
SELECT p.Id AS PoolId, p.Name AS PoolName, p.Description AS PoolDescription,
	p.IsDefault AS PoolIsDefault, p.WarningLevel AS PoolWarningLevel, p.RoleId AS PoolRoleId,
	rv.RoleId, rv.RoleName, rv.RoleRoleData, rv.ParentId, rv.RoleTypeId, rv.RoleTypeName,
	rv.RoleTypeDescription, rv.RoleTypeCanRegisterServers, rv.RoleTypeCanAllocateResources,
	rv.RoleTypeHasParent
FROM Pool p
	JOIN Role_View rv ON rv.RoleId = p.RoleId
GO
CREATE VIEW ResourceNDelegate_View AS
SELECT r.Id AS ResourceId, r.Name AS ResourceName, r.Config AS ResourceConfig,
	r.WarningLevel AS ResourceWarningLevel, r.ParentId AS ResourceParentId, r.RootId AS ResourceRootId,
	p.Id AS PoolId, p.Name AS PoolName, p.Description AS PoolDescription, p.IsDefault AS PoolIsDefault,
	p.WarningLevel AS PoolWarningLevel, p.RoleId AS PoolRoleId, ro.Id AS RoleId, ro.Name AS RoleName,
	qg.Id AS QuotaGroupId, qg.Name AS QuotaGroupName, qg.Description AS QuotaGroupDescription,
	qg.AllowOversell AS QuotaGroupAllowOversell,
	rt.Id AS ResourceTypeId, rt.Name AS ResourceTypeName, rt.IsDelegatable AS ResourceTypeIsDelegatable,
	rt.IsSystem AS ResourceTypeIsSystem,
	parent.PoolId AS ParentPoolId, parentPool.Name AS ParentPoolName,
	child.Id AS ChildId, child.Name AS ChildName, child.PoolId AS ChildPoolId,
	childPool.Name AS ChildPoolName, childPool.RoleId AS ChildRoleId, childRole.Name AS ChildRoleName,
	(SELECT COUNT(*) FROM Capacity c WHERE c.ResourceId = r.Id AND c.DebitPoolId = r.PoolId) AS NumAllocations
FROM Resource r
	JOIN Pool p ON p.Id = r.PoolId
	JOIN Role ro ON ro.Id = p.RoleId
	JOIN QuotaGroup qg ON qg.Id = r.QuotaGroupId
	JOIN ResourceType rt ON rt.Id = r.ResourceTypeId
	LEFT JOIN Resource parent ON parent.Id = r.ParentId
	LEFT JOIN Pool parentPool ON parentPool.Id = parent.PoolId
	LEFT JOIN Resource child ON child.ParentId = r.Id
	LEFT JOIN Pool childPool ON childPool.Id = child.PoolId
	LEFT JOIN Role childRole ON childRole.Id = childPool.RoleId
GO
CREATE VIEW Capacity_View AS
SELECT c.Id AS CapacityId, c.PoolId AS CapacityPoolId, c.DebitPoolId AS CapacityDebitPoolId,
	dp.Name AS CapacityDebitPoolName, c.ResourceId AS CapacityResourceId,
	r.Name AS CapacityResourceName, rp.RoleId AS CapacityResourceRoleId,
	p.Id AS PoolId, p.Name AS PoolName, p.Description AS PoolDescription, p.IsDefault AS PoolIsDefault,
	p.WarningLevel AS PoolWarningLevel, p.RoleId AS PoolRoleId,
	qg.Id AS QuotaGroupId, qg.Name AS QuotaGroupName, qg.Description AS QuotaGroupDescription,
	qg.AllowOversell AS QuotaGroupAllowOversell
FROM Capacity c
	JOIN Pool p ON p.Id = c.PoolId
	JOIN Pool dp ON dp.Id = c.DebitPoolId
	JOIN Resource r ON r.Id = c.ResourceId
	JOIN Pool rp ON rp.Id = r.PoolId
	JOIN QuotaGroup qg ON qg.Id = r.QuotaGroupId
GO
-- QuotaIsFinite is a number here: the RM takes Min() of it over several allocations (not allowed on bit).
CREATE VIEW CapacityQuota_View AS
SELECT q.Id AS QuotaId, q.QuotaGroupId, q.QuotaTypeId, q.Limit AS QuotaLimit,
	CAST(q.IsFinite AS int) AS QuotaIsFinite, q.Usage AS QuotaUsage, q.Allocated AS QuotaAllocated,
	qt.Name AS QuotaTypeName, qt.Units AS QuotaTypeUnits, qt.Description AS QuotaTypeDescription,
	qt.ResourceTypeId AS QuotaTypeResourceTypeId,
	qg.Name AS QuotaGroupName, qg.Description AS QuotaGroupDescription,
	rt.Id AS ResourceTypeId, rt.Name AS ResourceTypeName,
	c.Id AS CapacityId, c.PoolId AS CapacityPoolId, c.DebitPoolId AS CapacityDebitPoolId,
	c.ResourceId AS CapacityResourceId
FROM Quota q
	JOIN Capacity c ON c.Id = q.CapacityId
	JOIN QuotaType qt ON qt.Id = q.QuotaTypeId
	JOIN QuotaGroup qg ON qg.Id = q.QuotaGroupId
	LEFT JOIN ResourceType rt ON rt.Id = qt.ResourceTypeId
GO
