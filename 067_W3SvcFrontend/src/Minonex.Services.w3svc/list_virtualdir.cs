using System;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.Controls;
using LanmeFen.WVH;
using Action = LanmeFen.UI.Fliplist.Action;

namespace Minonex.Services.w3svc
{
	public class list_virtualdir : W3svcOrgAdminPage
	{
		public list_virtualdir()
		{
			CurrentDir = new VirtualDirectoryPath();
		}

		/// <summary>
		/// Reads the virtual directory from the Query String.
		/// Default is the root directory.
		/// </summary>
		protected override void ReadQueryString()
		{
			base.ReadQueryString();
			string dir = Request[ "dir" ];
			if( null!=dir )
			{
				CurrentDir = new VirtualDirectoryPath( dir );
			}
		}

		protected VirtualDirectoryPath CurrentDir
		{
			get { return ViewState[ "dir" ] as VirtualDirectoryPath; }
			set { ViewState[ "dir" ] = value; }
		}

		public override void RenderForm()
		{
			Html html = new Html();


			VirtualDirectoryList list = new VirtualDirectoryList( CurrentDir );

			EncLabel curdirhead = new EncLabel(_( "MSGID_WVH_1C754555" ));
			curdirhead.CssClass = "text-normal";
			html += curdirhead;

			html += HtmlUtil.nbsp();

			EncLabel curdir = new EncLabel( CurrentDir.DisplayString );
			curdir.CssClass = "text-normal";
			curdir.Font.Bold = true;
			html += curdir;

			html += HtmlUtil.Br( 2 );


			// Up
			ToolbarLink upLink = new ToolbarLink( _( "MSGID_WVH_161D0B55" ), "list_virtualdir.aspx?dir=" );
			if( CurrentDir.IsRoot )
			{
				upLink.Enabled = false;
			}
			else
			{
				upLink.NavigateUrl = "list_virtualdir.aspx?dir=" + CurrentDir.ParentFolder.UrlEncode;
			}
			list.GlobalActions.Add( upLink );

			// New
			list.GlobalActions.Add( new ToolbarLink( _( "MSGID_WVH_213770D6" ),
				"create_virtualdir.aspx?dir=" + CurrentDir.ToString() ) );

			list.Help = new ContextHelp( "iis_view_virtual_directories" );
			list.Command += new CommandEventHandler( List_Action_Handler );;



			VirtualDirectoryListData data = new VirtualDirectoryListData( VSCBackend, CurrentDir );
			data.HideDirectory( "_vti_bin" );
			data.HideDirectory( "FMWeb" );
			list.DataSource = data;
			html += list;


			this.HelpId = "iis_view_virtual_directories";

			// Render 

			this.SetHtml(html);
		}

		private void List_Action_Handler(Object sender, CommandEventArgs e)
		{
			if( e.CommandName != "remove" )
				return;

			string dir = (string)e.CommandArgument;

			try
			{
				VSCBackend.RemoveVirtualDirectory( CurrentDir.ToString(), dir );
				Response.Redirect( "list_virtualdir.aspx?dir=" + CurrentDir.UrlEncode );
			}
			catch(Exception err)
			{
				String sMessage = string.Format( _("MSGID_WVH_2F26DF34") , LanmeFen.UI.I18N.Helper.GetLocalizedMessage(err) );
				SetErrorMessage( sMessage );
			}
		}


		internal class VirtualDirectoryList : LanmeFen.UI.Fliplist.Fliplist
		{
			public VirtualDirectoryList( VirtualDirectoryPath currentDir )
			{
				_currentDir = currentDir;
			}
			protected override void OnInit(EventArgs e)
			{
				base.OnInit (e);
				ID = "virtualdir";
				Title = _( "MSGID_WVH_20DF6E47" );

				ActionsColumn actions = new ActionsColumn( "displayname" );

				string editlink = "edit_virtualdir.aspx?dir=" + _currentDir.UrlEncode +
					"&selectedVirtDir={0}";


				actions.Actions += new ActionLink( ActionType.Edit, editlink );
				actions.Actions += new Action( ActionType.Delete, false );

				actions.Command += new CommandEventHandler( ParentCommandHandler );

				AddColumn( actions );


				HLinkColumn dirname = new HLinkColumn( "displayname", _( "MSGID_WVH_1B8C70B0" ) );
				dirname.DataNavigateUrlField = "name";
				dirname.DataNavigateUrlFormatString = "list_virtualdir.aspx?dir={0}";

				AddColumn( dirname, true, false, false );
			}

			private VirtualDirectoryPath _currentDir;
		}


		internal class VirtualDirectoryListData : LanmeFen.DataSource
		{
			public VirtualDirectoryListData( W3SvcVSCBackend backend, 
				VirtualDirectoryPath parentDir )
			{
				_backend = backend;
				_parentDir = parentDir;
                _hiddenDirectories = new Hashtable();
			}
			protected override System.Data.DataView GetData()
			{
				EDictionary dict = _backend.ListVirtualDirectory( _parentDir.ToString() );

                if (dict == null)
                {
                    dict = new EDictionary();
                }

				Hashtable ht = (Hashtable)dict;

				// Construct a DataSource object
				DataTable dt = new DataTable( "Fliplist Data Table" );
				dt.Columns.Add( new DataColumn( "displayname", typeof( string ) ) );
				dt.Columns.Add( new DataColumn( "name", typeof( string ) ) );
				foreach( string dir in ht.Values )
				{
					if ( _IsHiddenDir( dir ) )
					{
						continue;
					}

					string name = _parentDir.Combine( dir ).ToString();
					DataRow dr = dt.NewRow();
					dr["displayname"] = dir;
					dr["name"] = name;
					dt.Rows.Add( dr );
				}
				return dt.DefaultView;
			}

			public void HideDirectory( string dir )
			{
				_hiddenDirectories[ dir.ToLower() ] = 1;
			}

			private bool _IsHiddenDir( string dir )
			{
				return _hiddenDirectories.Contains( dir.ToLower() );
			}
			private VirtualDirectoryPath _parentDir;
			private W3SvcVSCBackend _backend;
            private IDictionary _hiddenDirectories;
		}
	}



	// Class to represent a directory in the tree.
	[Serializable]
	public class VirtualDirectoryPath
	{
		private string _path;


		public VirtualDirectoryPath()
		{
			_path = "";
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="path">String representing the directory path</param>
		public VirtualDirectoryPath(string path) : this() 
		{
			if( null!=path )
			{
				_path = path;
			}
		}


		/// <summary>
		/// Gets the Parent Folder for this folder
		/// </summary>
		public VirtualDirectoryPath ParentFolder
		{
			get
			{
				if( IsRoot )
					throw new System.IO.DirectoryNotFoundException();

				int index = _path.LastIndexOf( Separator );
				return new VirtualDirectoryPath( _path.Substring( 0, index ) );
			}
		}


		/// <summary>
		/// Appends a relative path to this path.
		/// Appending 'myapp', to /minonex_prog_files/apps/ results
		/// in /minonex_prog_files/apps/myapp
		/// </summary>
		/// <param name="relPath">
		/// relative path to append to the current path
		/// </param>
		public void Append( string relPath )
		{
			if( !_path.EndsWith( Separator ) )
			{
				_path = _path + Separator;
			}
			_path = _path + relPath;
		}


		/// <summary>
		/// Combines this folder's path with a relative folder path and returns
		/// the combination
		/// </summary>
		/// <param name="relPath">relative path to append to the current path</param>
		/// <returns>Returns the amended path - does not modify this directory path object</returns>
		public VirtualDirectoryPath Combine( string relPath )
		{
			VirtualDirectoryPath newdir = new VirtualDirectoryPath( (string)_path.Clone() );
			newdir.Append( relPath );
			return newdir;
		}
		
		/// <summary>
		/// Returns the string representing this directory
		/// </summary>
		public override string ToString()
		{
			return _path;
		}

		/// <summary>
		/// Returns a string representing the directory, 
		/// which is fit for displaying to the user
		/// </summary>
		public string DisplayString
		{
			get
			{
				if( IsRoot == true )
					return Separator;

				return ToString();
			}
		}

		/// <summary>
		/// Returns an Url encoded string for this directory
		/// </summary>
		public string UrlEncode
		{
			get 
			{
				return HtmlUtil.UrlEncode( ToString() );
			}
		}

		public bool IsRoot
		{
			get
			{
				return _path == String.Empty;
			}
		}

		public string Separator
		{
			get
			{
				return "/";
			}
		}
	}
}
