/*
 * Keeps the queued share uploads in one list, runs at most one at a time, and shows each job's
 * file, share title, state and progress. AddJob queues a job, listens to its Changed event and
 * calls StartNext, which starts the first Queued job only if none is Uploading. When a job reports
 * a change and is no longer active, StartNext runs again. Every access to the list locks it, and
 * list refreshes caused by Changed go through BeginInvoke onto the form's thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Valbetro.PPTshare.Services.FileTransferUtility;

namespace Valbetro.PPTshare.Desktop.Data
{
	/// <summary>
	/// Lists the share uploads with their state and runs them one after another in the background.
	/// </summary>
	public class TransferManager : Form
	{
		private List<UploadJob> _jobs = new List<UploadJob>();
		private ListView lvJobs;

		public TransferManager()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns a copy made under the lock, so callers can loop over it or cancel jobs without
		/// holding the lock.
		/// </summary>
		public List<UploadJob> Jobs
		{
			get
			{
				lock (_jobs)
					return new List<UploadJob>(_jobs);
			}
		}

		/// <summary>
		/// Queues the upload of File to UploadUrl; it starts when no other upload runs.
		/// </summary>
		public UploadJob AddJob(string File, string UploadUrl, string Title)
		{
			UploadJob job = new UploadJob(File, UploadUrl, Title);
			job.Changed += new EventHandler(Job_Changed);
			lock (_jobs)
				_jobs.Add(job);
			StartNext();
			RefreshList();
			return job;
		}

		public bool HasActiveJobs()
		{
			lock (_jobs)
			{
				foreach (UploadJob job in _jobs)
				{
					if (job.IsActive) return true;
				}
			}
			return false;
		}

		public void CancelAllJobs()
		{
			// Last first, so cancelling the running upload starts no queued one.
			List<UploadJob> jobs = Jobs;
			for (int i = jobs.Count - 1; i >= 0; i--)
			{
				jobs[i].Cancel();
			}
		}

		/// <summary>
		/// With states Failed, Queued, Queued, only the second job starts; any Uploading job makes
		/// it return at once.
		/// </summary>
		private void StartNext()
		{
			UploadJob next = null;
			lock (_jobs)
			{
				foreach (UploadJob job in _jobs)
				{
					if (job.State == JobState.Uploading) return;
					if (next == null && job.State == JobState.Queued) next = job;
				}
				if (next != null) next.Start();
			}
		}

		private void Job_Changed(object sender, EventArgs e)
		{
			// A job that stopped frees the single upload slot.
			if (!((UploadJob)sender).IsActive)
				StartNext();
			// Without a handle BeginInvoke cannot run; the exception from a handle destroyed in
			// between is ignored.
			if (IsHandleCreated && !IsDisposed)
			{
				try
				{
					BeginInvoke(new MethodInvoker(RefreshList));
				}
				catch (InvalidOperationException)
				{}
			}
		}

		private void RefreshList()
		{
			if (IsDisposed) return;
			lvJobs.BeginUpdate();
			lvJobs.Items.Clear();
			foreach (UploadJob job in Jobs)
			{
				ListViewItem item = new ListViewItem(Path.GetFileName(job.File));
				item.SubItems.Add(job.Title);
				// A failed job shows its error text in place of the bare state.
				item.SubItems.Add(job.State == JobState.Failed ? "Failed: " + job.Error : job.State.ToString());
				item.SubItems.Add(job.Progress + "%");
				item.Tag = job;
				lvJobs.Items.Add(item);
			}
			lvJobs.EndUpdate();
		}

		private void TransferManager_Load(object sender, EventArgs e)
		{
			RefreshList();
		}

		private void InitializeComponent()
		{
			this.lvJobs = new ListView();
			this.lvJobs.Dock = DockStyle.Fill;
			this.lvJobs.View = View.Details;
			this.lvJobs.FullRowSelect = true;
			this.lvJobs.Columns.Add("File", 200);
			this.lvJobs.Columns.Add("Share", 200);
			this.lvJobs.Columns.Add("State", 200);
			this.lvJobs.Columns.Add("Progress", 80);
			this.ClientSize = new Size(700, 300);
			this.Controls.Add(this.lvJobs);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Transfer Manager";
			this.Load += new EventHandler(this.TransferManager_Load);
		}
	}
}
