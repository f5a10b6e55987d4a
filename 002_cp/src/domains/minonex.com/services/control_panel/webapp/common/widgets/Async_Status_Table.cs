/*
 * Shows the progress of a queued background action as a read-only table. The constructor reads the
 * queue id and follow-on URLs from the request, ActionObject looks up the matching action-log
 * entry through the ProvEngine connection, and Status sorts that entry into Running, Succeeded or
 * Failed. OnInit builds the rows from these and tells the browser to reload the page while the
 * action runs.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;

using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;


namespace Minonex.CP.common.widgets
{
	//an alterantive is to make AsyncStatusTable into an IFormID and just use it as the id
	//directly, but that gets into whether multiple AsyncStatusTables for the same action will 
	//cause problems
	public class AsyncStatusTable : FormTable
	{
		private const string REFRESH_TIME = "10";

		private string _queue_id;
		private string _return_url;
		private string _onError_url;
		public string HistoryURL;
		protected ActionLogEntryData _ActionObject;

		public AsyncStatusTable()
			: base()
		{
			this.HasButtons = false;

			// Each value is null when its parameter is absent; a null QueueID makes the lookup
			// fail, so the page reports Running.
			_queue_id = System.Web.HttpContext.Current.Request["QueueID"];
			_return_url = System.Web.HttpContext.Current.Request["ReturnURL"];
			_onError_url = System.Web.HttpContext.Current.Request["OnErrorURL"];
			this.HistoryURL = System.Web.HttpContext.Current.Request["HistoryURL"];
		}

		public string QueueID
		{
			get
			{
				return _queue_id;
			}
		}

		public string ReturnURL
		{
			get
			{
				return this._return_url;
			}
		}

		protected string TransactionID
		{
			get
			{
				// Expects exactly one colon: "q:123" gives "123", while "123" or "a:b:c" throws.
				string[]	queue_ids= _queue_id.Split(new char[]{':'});

				if (queue_ids.Length != 2)
				{
					throw new InternalErrorException(_("MSGID_1093"));
				}

				return queue_ids[1];
			}
		}

		/// <summary>
		/// The rows the page shows (nothing else gave the table any): the task, its
		/// status and, once it has ended, the way on; while it runs the page reloads
		/// itself every REFRESH_TIME seconds.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Mode = FormTableMode.ReadOnly;
			Title = _("MSGID_5A3C0E1");
			Hashtable values = new Hashtable();
			if (ActionObject != null)
			{
				Rows.Add(new HyperLinkRow("task", _("MSGID_535"), "actionlog_detail.aspx?actionID=" + ActionID.ID));
				values["task"] = Minonex.CP.common.widgets.actionlog.ActionLogCommon.Format(ActionObject.Description);
			}
			Rows.Add(new TextBoxRow("status", _("MSGID_699")));
			ActionStatus status = Status;
			values["status"] = _(status == ActionStatus.Running ? "MSGID_300" : status == ActionStatus.Succeeded ? "MSGID_322" : "MSGID_195");
			// A failed action goes to OnErrorURL when one is given; every other outcome goes to
			// ReturnURL.
			string next = status == ActionStatus.Failed && _onError_url != null ? _onError_url : _return_url;
			if (!IsLocalUrl(next))
				next = null;
			if (status == ActionStatus.Running)
				System.Web.HttpContext.Current.Response.AppendHeader("Refresh", REFRESH_TIME);
			else if (next != null)
			{
				Rows.Add(new HyperLinkRow("next", "", next));
				values["next"] = _("MSGID_5A3C0E2");
			}
			SetFormProperties(values);
		}

		private static bool IsLocalUrl(string url)
		{
			if (url == null)
				return false;
			// Tabs and line breaks are dropped and backslashes count as slashes, so a leading pair
			// of backslashes is treated as "//".
			string u = url.Replace("\t", "").Replace("\r", "").Replace("\n", "").Trim().Replace('\\', '/');
			if (u.StartsWith("//"))
				return false;
			int i = u.IndexOfAny(new char[] { ':', '/', '?', '#' });
			return i < 0 || u[i] != ':';
		}

		public enum ActionStatus {Running, Succeeded, Failed};

		public ActionStatus Status
		{
			get
			{
				if (this.ActionObject == null)
				{
					return ActionStatus.Running;
				}
				return GetStatus(this.ActionObject);
			}
		}

		protected ActionLogEntryKey ActionID
		{
			get
			{
				if (this.ActionObject == null)
				{
					return null;
				}
				return this.ActionObject.ID;
			}
		}

		protected ActionLogEntryData ActionObject
		{
			get
			{
				// Only a found entry is cached, so after a failure every access runs the query
				// again.
				if (this._ActionObject == null)
				{
					try
					{
						SearchObject s= new SearchObject();

						s.AddComparison("TransactionID", this.TransactionID);

						IProvEngineConn pe_conn= ConnectionManager.CurrentProvEngine();
						ActionLogList list = pe_conn.GetActionLogList(s);
						if (list.totalCount == 0)
						{
							throw new InternalErrorException(_("MSGID_352"));
						}
                        _ActionObject = list.entries[0];
					}
					catch (Exception)
					{
						return null;
					}
				}
				return _ActionObject;
			}
		}

		protected ActionStatus GetStatus(ActionLogEntryData action)
		{
			// LogLevel 0 means failure whatever the end time; an EndTime in year 1, the DateTime
			// default, means no end is recorded yet.
			if (action.LogLevel == 0)
			{
				return ActionStatus.Failed;
			}
			else if (action.EndTime.Year == 1)
			{
				return ActionStatus.Running;
			}
			else
			{
				return ActionStatus.Succeeded;
			}
		}

	}
}
