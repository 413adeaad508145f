using Syncfusion.Windows.Forms.Grid;
using System.Runtime.Serialization;

namespace Valbetro.PPTshare.Desktop
{
	/// <summary>
	/// Defines the style of a read-only <see cref="Syncfusion.Windows.Forms.Grid.GridControl"/> cell that shows a link label
	/// and a text-based <see cref="Syncfusion.Windows.Forms.Grid.GridCellModelBase"/>. 
	/// </summary>
	public class LinkLabelCellModel : GridStaticCellModel
	{
		#region Initialization Code

		/// <summary>
		/// The grid needs this serialization constructor to deserialize cell models.
		/// </summary>
		protected LinkLabelCellModel(SerializationInfo info, StreamingContext context) : base (info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LinkLabelCellModel"/> class. 
		/// </summary>
		/// <param name="grid">Grid model where the cell model has been declared.</param>
		public LinkLabelCellModel(GridModel grid) : base (grid) 
		{       
			// Floating is off so long link text stays inside its own cell and does not spread into
			// empty neighbours.
			this.AllowFloating = false;
		}

		/// <summary>
		/// Each grid control gets its own renderer bound to this model.
		/// </summary>
		public override GridCellRendererBase CreateRenderer(GridControlBase control)
		{
			return new LinkLabelCellRenderer(control, this);
		}
		#endregion
    }
}
