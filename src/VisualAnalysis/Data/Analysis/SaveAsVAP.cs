// STAND-IN: the parent analysis program's project file format is not in this tree. This writer
// saves the built finite-element model as plain text instead: the nodes, plates, members,
// springs and load cases, one item a line. See README.md, "Stand-ins".
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.FEA;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;

namespace IXRARIX.VisualAnalysis.Data.Analysis
{
	/// <summary>
	/// Saves a finite-element model as a project file of the analysis program.
	/// </summary>
	public static class SaveAsVAP
	{
		/// <summary>
		/// Writes the model to the path. Returns null on success, else the error message; a cancel
		/// requested through the progress stops the save.
		/// </summary>
		/// <param name="unused">Passed by the caller; its meaning is not known and it changes nothing.</param>
		public static string Save(string path, Return<StructuralProject> project, CancelTaskProgress progress, bool unused)
		{
			if (project.Error != null)
			{
				return project.Error;
			}

			AnalysisModel model = project.Item.theModel;
			string N(double value) => value.ToString("R", CultureInfo.InvariantCulture);

			try
			{
				progress.ProgressMessage = "Saving " + Path.GetFileName(path);

				using (StreamWriter writer = new StreamWriter(path))
				{
					writer.WriteLine("NODES {0}", model.Nodes.Count);
					foreach (Node node in model.Nodes)
					{
						writer.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}", node.ProductID, N(node.X), N(node.Y), N(node.Z), node.Restrained);
					}

					if (progress.IsCancelRequested)
					{
						return "Cancelled";
					}

					writer.WriteLine("PLATES {0}", model.Plates.Count);
					foreach (Plate plate in model.Plates)
					{
						writer.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}", plate.ProductID, N(plate.Thickness), plate.Material.Name, N(plate.Material.E), N(plate.Material.Nu),
							plate.Node(0).ProductID, plate.Node(1).ProductID, plate.Node(2).ProductID);
					}

					writer.WriteLine("MEMBERS {0}", model.Members.Count);
					foreach (Member member in model.Members)
					{
						writer.WriteLine("{0}\t{1}\t{2}\t{3}", member.ProductID, member.Start.ProductID, member.End.ProductID, member.Releases);
					}

					writer.WriteLine("SPRINGS {0}", model.Springs.Count);
					foreach (Spring spring in model.Springs)
					{
						writer.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}", spring.ProductID, spring.Node.ProductID, string.Join(",", spring.Direction.Select(N)),
							spring.DOFType, spring.Action, N(spring.Stiffness));
					}

					if (progress.IsCancelRequested)
					{
						return "Cancelled";
					}

					writer.WriteLine("LOADCASES {0}", project.Item.LoadCases.Count);
					foreach (StaticLoadCase loadCase in project.Item.LoadCases)
					{
						writer.WriteLine("LOADCASE {0}\t{1}", loadCase.Name, loadCase.PlateLoads.Count);
						foreach (PlateLoad load in loadCase.PlateLoads)
						{
							writer.WriteLine("{0}\t{1}\t{2}\t{3}", load.Plate.ProductID, load.Type, string.Join(",", load.Pressures.Select(N)), load.Name);
						}
					}
				}

				return null;
			}
			catch (Exception e)
			{
				return $"Failed to save {path}: {e.Message}";
			}
		}
	}
}
