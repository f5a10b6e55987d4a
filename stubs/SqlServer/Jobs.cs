// Stand-in for SQL Server (service MSSQLSERVER): SQL Server Agent's jobs as msdb's procedures keep them (sysjobs,
// sysjobsteps, sysjobschedules, sysjobservers). sp_start_job runs the job's T-SQL steps at once, each in its
// database, a failed step tried again as often as it allows, as the agent would (its schedules are kept, not run:
// nothing here waits for them); the outcome is the job's last run, and the job is deleted after it as its delete
// level says (1 on success, 2 on failure, 3 always). A job name that is taken or missing is refused.
using System;
using System.Collections;
using Mono.Data.Sqlite;

namespace Minonex.Stubs.SqlServer
{
	internal class Jobs
	{
		private SqliteConnection m_Msdb;

		public Jobs(Session session)
		{
			m_Msdb = session.Db;
		}

		public void Run(string proc, ArrayList args)
		{
			string name = Sql.Arg(args, 0, "job_name");
			object id = Sql.Scalar(m_Msdb, "SELECT job_id FROM sysjobs WHERE name = @n", "@n", name);
			if (proc == "sp_add_job")
			{
				if (id != null)
					throw new SqlError(14261, "The specified @job_name ('" + name + "') already exists.");
				Sql.Raw(m_Msdb, "INSERT INTO sysjobs (name, enabled, description, delete_level) VALUES (@n, @e, @d, @l)", "@n", name,
					"@e", Sql.Arg(args, 1, "enabled") ?? "1", "@d", Sql.Arg(args, 2, "description"), "@l", Sql.Arg(args, -1, "delete_level") ?? "0");
				return;
			}
			if (id == null)
				throw new SqlError(14262, "The specified @job_name ('" + name + "') does not exist.");
			switch (proc)
			{
				case "sp_add_jobstep":
					Sql.Raw(m_Msdb, "INSERT INTO sysjobsteps VALUES (@j, (SELECT COUNT(*) + 1 FROM sysjobsteps WHERE job_id = @j), @n, @s, @c, @d, @r)", "@j", id,
						"@n", Sql.Arg(args, -1, "step_name"), "@s", Sql.Arg(args, -1, "subsystem") ?? "TSQL", "@c", Sql.Arg(args, -1, "command"),
						"@d", Sql.Arg(args, -1, "database_name") ?? "master", "@r", Sql.Arg(args, -1, "retry_attempts") ?? "0");
					break;
				case "sp_add_jobschedule":
					Sql.Raw(m_Msdb, "INSERT INTO sysjobschedules VALUES (@j, @n, @t, @i, @st, @si)", "@j", id, "@n", Sql.Arg(args, -1, "name"),
						"@t", Sql.Arg(args, -1, "freq_type"), "@i", Sql.Arg(args, -1, "freq_interval"), "@st", Sql.Arg(args, -1, "freq_subday_type"),
						"@si", Sql.Arg(args, -1, "freq_subday_interval"));
					break;
				case "sp_add_jobserver":
					Sql.Raw(m_Msdb, "INSERT INTO sysjobservers VALUES (@j, @s)", "@j", id, "@s", Sql.Arg(args, -1, "server_name") ?? "(local)");
					break;
				default:
					if (Sql.Scalar(m_Msdb, "SELECT server_name FROM sysjobservers WHERE job_id = @j", "@j", id) == null)
					{
						throw new SqlError(14256, "Cannot start job '" + name + "' (ID " + id + ") because it does not have any job server or servers defined. "
							+ "Associate the job with a job server by calling sp_add_jobserver.");
					}
					Start(Convert.ToInt64(id));
					break;
			}
		}

		/// <summary>The job's steps in order; the first that fails (after its retries) ends the run.</summary>
		private void Start(long id)
		{
			ArrayList steps = new ArrayList();
			using (SqliteCommand cmd = new SqliteCommand("SELECT command, database_name, retry_attempts FROM sysjobsteps WHERE job_id = @j AND subsystem = 'TSQL' ORDER BY step_id", m_Msdb))
			{
				cmd.Parameters.Add(new SqliteParameter("@j", id));
				using (SqliteDataReader r = cmd.ExecuteReader())
				{
					while (r.Read())
						steps.Add(new object[] { r.GetString(0), r.GetString(1), Convert.ToInt32(r.GetValue(2)) });
				}
			}
			SqlError failed = null;
			foreach (object[] step in steps)
			{
				for (int attempt = 0; attempt <= (int) step[2]; attempt++)
				{
					Session agent = new Session(null, 0);
					try
					{
						agent.Use(Server.DatabaseName((string) step[1]) ?? "master");
						failed = new Sql(agent, new Tokens(), false).Run((string) step[0], null);
					}
					finally
					{
						agent.Close();
					}
					if (failed == null)
						break;
				}
				if (failed != null)
					break;
			}
			Sql.Raw(m_Msdb, "UPDATE sysjobs SET last_run_outcome = @o, last_run_message = @m WHERE job_id = @j", "@o", failed == null ? 1 : 0,
				"@m", failed == null ? "The job succeeded." : "The job failed. " + failed.Message, "@j", id);
			long level = Convert.ToInt64(Sql.Scalar(m_Msdb, "SELECT delete_level FROM sysjobs WHERE job_id = @j", "@j", id));
			if (level == 3 || (level == 1 && failed == null) || (level == 2 && failed != null))
			{
				foreach (string table in new string[] { "sysjobsteps", "sysjobschedules", "sysjobservers", "sysjobs" })
					Sql.Raw(m_Msdb, "DELETE FROM " + table + " WHERE job_id = @j", "@j", id);
			}
		}
	}
}
