/*
 * Two small disposable state holders. The first is a search record that pairs an integer position
 * with a list of virtual file system entry descriptions, and its Destroy frees that list. The
 * second is an operation state that carries a handle string, an integer action code, an integer
 * modes value and caller-supplied data.
 */
using System;
using SBBaseClasses;
using SBCustomFSAdapter;
using SBSharedResource;
using SBSocket;
using SBTypes;
using SBUtils;

namespace SBSimpleSFTPServer
{
	public class TElSimpleSSHsftpSearchRec : TSBDisposableBase
	{
		/// <summary>
		/// Position within FInfoList; nothing here checks it against the list's count.
		/// </summary>
		protected internal int FCurrent;
		protected internal TElVFSEntryInformationList FInfoList;

		public override void Destroy()
		{
			object tempObject;

			// FreeAndNil takes an object by reference, so the field goes through a temporary and
			// is written back, leaving FInfoList null after the free.
			tempObject = FInfoList;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FInfoList = (TElVFSEntryInformationList)tempObject;

			base.Destroy();
		}

		public int Current
		{
			get { return FCurrent; }
			set { FCurrent = value; }
		}

		public TElVFSEntryInformationList InfoList
		{
			get { return FInfoList; }
			set { FInfoList = value; }
		}
	}

	public class TElSFTPOperationState : TSBDisposableBase
	{
		protected internal string  FHandle;
		protected internal int     FAction;
		protected internal int     FModes;
		protected internal object  FUserData;

		public TElSFTPOperationState() : base()
		{
			FHandle = "";
			// Each new state starts with an empty handle, action code 1, modes 0 and no user data.
			FAction = 1;
			FModes = 0;
			FUserData = null;
		}

		public override void Destroy()
		{
			base.Destroy();
		}

		public string Handle
		{
			get { return FHandle; }
			set { FHandle = value; }
		}

		public int Action
		{
			get { return FAction; }
			set { FAction = value; }
		}

		public int Modes
		{
			get { return FModes; }
			set { FModes = value; }
		}

		public object UserData
		{
			get { return FUserData; }
			set { FUserData = value; }
		}
	}
}
