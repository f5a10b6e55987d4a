using System;

namespace LanmeFen.Backend
{
	/// <summary>
	/// What the static ActionLog writes through: a main action (one engine call by a
	/// user) with nested actions and log lines, each description a message id with
	/// its arguments. The engine sets a logger that keeps the action log.
	/// </summary>
	public interface IActionLogger
	{
		void BeginMainAction(string user, int working_uid, int real_uid, Guid actionId, int nestLevel, string description, params string[] args);

		void BeginMainAction(string user, int working_uid, int real_uid, Guid actionId, string description, params string[] args);

		void ResetMainActionDescription(string description, params string[] args);

		void EndMainAction();

		void SetMainActionField(string field, object value);

		void UpdateDescriptionOfParent(string Description, params string[] args);

		void BeginAction(LogLevel level, string description, params string[] args);

		void EndAction();

		void Log(LogLevel level, string Description, params string[] args);

		object ExportState();

		void ImportState(object o);

		Guid GetGuid();
	}
}
