using System.Linq;
using System.Windows.Controls.Ribbon;
using IXRARIX.UI.Utilities;

namespace IXRARIX.UI.Controls
{
	public static class RibbonUtilities
	{
		/// <summary>
		/// Gives every button of the ribbon's groups that runs a <see cref="FullCommand"/> the
		/// command's label, images and tool tip.
		/// </summary>
		public static void SetupRibbonGroups(Ribbon ribbon)
		{
			foreach (RibbonGroup group in ribbon.Items.OfType<RibbonTab>().SelectMany(t => t.Items.OfType<RibbonGroup>()))
			{
				foreach (RibbonButton button in group.Items.OfType<RibbonButton>())
				{
					if (button.Command is FullCommand command)
					{
						button.Label ??= command.Text;
						button.LargeImageSource ??= command.LargeImage;
						button.SmallImageSource ??= command.SmallImage;
						button.ToolTipTitle ??= command.ToolTipText;
						button.ToolTipDescription ??= command.ToolTipDescription;
					}
				}
			}
		}
	}
}
