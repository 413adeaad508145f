/*
 * Holds one slide's identity, number, title, notes, text content and thumbnail, and moves it
 * between a database row and the Slides table. Load fills the fields from a row's columns. Save
 * inserts the fields as a new row inside the caller's transaction, filed under the parent
 * presentation's id. The drag-and-drop properties only carry values for the interface the class
 * implements.
 */
using System;

using System.IO;
using System.Drawing;
using System.Data;
using System.Data.OleDb;

using Valbetro.PPTshare.Util;

using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.PowerPoint;

namespace Valbetro.PPTshare.Desktop.Data
{
    public class Slide : IDragDropSlide
    {
        private PPT _parent;
        protected string _id;
        protected string _title = string.Empty;
        protected int _number;
        protected string _speakerNotes = string.Empty;
        protected string _content = string.Empty;
        protected Image _thumbImage;

        protected DragDropAction _dragdropAction;
        private Int32 _fromColumn;

        private Boolean _deleted = false;

        public Slide(PPT Parent)
        {
            // Each new slide gets a fresh GUID string as its id; Load replaces it with the stored
            // one.
            _id = Guid.NewGuid().ToString();
            _parent = Parent;
        }

        protected Slide()
        {
            _id = Guid.NewGuid().ToString();
        }

        public PPT Parent
        {
            get { return _parent; }
            set { _parent = value; } 
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int Number
        {
            get { return _number; }
            set { _number = value; }
        }

        public DragDropAction Action
        {
            get { return _dragdropAction; }
            set { _dragdropAction = value; }
        }

        public int FromColumn
        {
            get { return _fromColumn; }
            set { _fromColumn = value; }
        }

        public Image ThumbImage
        {
            get { return _thumbImage; }
            set { _thumbImage = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string SpeakerNotes
        {
            get { return _speakerNotes; }
            set { _speakerNotes = value; }
        }

        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        public Boolean Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }

        #region Database I/O
        public virtual void Load(DataRow Row)
        {
            // Expects the ID, Title, Number, SpeakerNotes, Content and Thumbnail columns; a DBNull
            // Thumbnail makes the byte[] cast throw an InvalidCastException.
            _id = Row["ID"].ToString();
            _title = Row["Title"].ToString();
            _number = Convert.ToInt32(Row["Number"]);
            _speakerNotes = Row["SpeakerNotes"].ToString();
            _content = Row["Content"].ToString();

            byte[] bThumb = (byte[])Row["Thumbnail"];
            // The stream is left open because GDI+ requires the source stream of an Image created
            // by Image.FromStream to stay open for the image's lifetime.
            MemoryStream ms = new MemoryStream(bThumb, 0, bThumb.Length);
            _thumbImage = Image.FromStream(ms);
        }

        // Saves the slide to the database
        public void Save(OleDbTransaction Transaction)
        {
            const string COMMANDTEXT = "INSERT INTO [Slides] " +
                                    "(ID, PPTID, Title, [Number], SpeakerNotes, Content, Thumbnail) " +
                                    "VALUES " +
                                    "(?, ?, ?, ?, ?, ?, ?)";

           // Parameters are positional: OleDb ignores the "?" names, so the AddWithValue calls
           // must follow the column order in COMMANDTEXT. _parent must be set, since its Id fills
           // PPTID.
           OleDbCommand sqlCommand = new OleDbCommand(COMMANDTEXT, Transaction.Connection);
           sqlCommand.Transaction = Transaction;
           sqlCommand.Parameters.AddWithValue("?", _id);
           sqlCommand.Parameters.AddWithValue("?", _parent.Id);
           // Titles over 255 characters are cut in the field itself, not just in the parameter, so
           // a 300-character title stays 255 characters long in memory after saving.
           if (_title.Length > 255) _title = _title.Substring(0, 255);
           sqlCommand.Parameters.AddWithValue("?", _title);
           sqlCommand.Parameters.AddWithValue("?", _number);
           sqlCommand.Parameters.AddWithValue("?", _speakerNotes);
           sqlCommand.Parameters.AddWithValue("?", _content);
           sqlCommand.Parameters.AddWithValue("?", GraphicsHelper.ImageToByteArray(_thumbImage));

           sqlCommand.ExecuteNonQuery();
           sqlCommand.Dispose();
        }
        #endregion Database I/O
    }
}
