/*
 * Uploads one file in the background with an HTTP PUT, in 64 KB chunks, and tracks a state
 * (Queued, Uploading, then Done, Failed or Cancelled) and a percent progress. Start runs Run on a
 * background thread, and Run does nothing unless the job is still Queued. Cancel may come from any
 * thread. It and every state change in Run and Finish hold the job's lock, so a job that has
 * reached Done, Failed or Cancelled keeps that state. Changed is raised after each state change
 * and each chunk, on the thread that made the change.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Valbetro.PPTshare.Services.FileTransferUtility
{
	public enum JobState
	{
		Queued,
		Uploading,
		Done,
		Failed,
		Cancelled
	}

	/// <summary>
	/// Uploads one share's file in the background with an HTTP PUT to the share's upload URL
	/// (stands where BITS did).
	/// </summary>
	public class UploadJob
	{
		private string _file;
		private string _uploadUrl;
		private string _title;
		private JobState _state = JobState.Queued;
		private int _progress;
		private string _error;
		private HttpWebRequest _request;

		/// <summary>Raised, on the upload thread, whenever the state or progress changes.</summary>
		public event EventHandler Changed;

		public UploadJob(string File, string UploadUrl, string Title)
		{
			_file = File;
			_uploadUrl = UploadUrl;
			_title = Title;
		}

		public string File { get { return _file; } }
		public string UploadUrl { get { return _uploadUrl; } }
		public string Title { get { return _title; } }
		public JobState State { get { return _state; } }
		public int Progress { get { return _progress; } }
		public string Error { get { return _error; } }

		public bool IsActive
		{
			get
			{
				return _state == JobState.Queued || _state == JobState.Uploading;
			}
		}

		public void Start()
		{
			Thread t = new Thread(Run);
			t.IsBackground = true;
			t.Start();
		}

		public void Cancel()
		{
			lock (this)
			{
				if (!IsActive)
					return;
				_state = JobState.Cancelled;
				if (_request != null)
					_request.Abort();
			}
			OnChanged();
		}

		/// <summary>Runs the upload on the calling thread.</summary>
		public void Run()
		{
			try
			{
				lock (this)
				{
					if (_state != JobState.Queued)
						return;
					_state = JobState.Uploading;
					_request = (HttpWebRequest)WebRequest.Create(_uploadUrl);
				}
				OnChanged();
				_request.Method = "PUT";
				_request.ServicePoint.Expect100Continue = false;
				// The body is not buffered, so it goes out as it is written; that is why
				// ContentLength is set before the request stream is opened.
				_request.AllowWriteStreamBuffering = false;
				using (FileStream fs = System.IO.File.OpenRead(_file))
				{
					long length = fs.Length, sent = 0;
					_request.ContentLength = length;
					using (Stream rs = _request.GetRequestStream())
					{
						byte[] buffer = new byte[65536];
						int n;
						while ((n = fs.Read(buffer, 0, buffer.Length)) > 0 && _state == JobState.Uploading)
						{
							rs.Write(buffer, 0, n);
							sent += n;
							// The multiplication comes before the division and is done in long: a
							// 100,000-byte file after its first 65,536-byte chunk gives 65. An
							// empty file never enters the loop, so a length of 0 is never a
							// divisor, and Finish then sets 100.
							_progress = (int)(sent * 100 / length);
							OnChanged();
						}
					}
				}
				using (_request.GetResponse())
				{
				}
				Finish(JobState.Done, null);
			}
			catch (Exception ex)
			{
				Finish(JobState.Failed, ex.Message);
			}
		}

		private void Finish(JobState State, string Error)
		{
			lock (this)
			{
				// A cancelled job stays cancelled, whatever its aborted request threw.
				if (_state != JobState.Uploading)
					return;
				_state = State;
				_error = Error;
				if (State == JobState.Done)
					_progress = 100;
			}
			OnChanged();
		}

		private void OnChanged()
		{
			EventHandler handler = Changed;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
