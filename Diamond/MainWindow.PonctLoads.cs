/*
 * Builds the 3D overlays that draw applied loads on the structural model. One method turns the
 * loads stored per node into arrows and value labels for forces, moments and their resultant. The
 * other turns the distributed loads of the selected load function into bands along beams, with
 * labels. Both take node positions either as stored or from GetDispNodes for the deformed view,
 * scale each load by a user factor before offsetting it from the node, size geometry by the
 * viewport diagonal and orient text by the camera. Results come back through out parameters, and
 * both methods may set the shared someLabelActive flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using System.IO;
using Diamond.Common;
using Diamond.Common.Models;
using Point = System.Windows.Point;
using Diamond.Library;
using Diamond.Library.ExtensionMethods;
using Path = System.IO.Path;
using System.Windows.Interop;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using System.Security.Cryptography;
using PointH = System.Windows.Point;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using MouseAction = System.Windows.Input.MouseAction;
using System.Runtime.CompilerServices;

namespace Diamond

{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window

	{


		//generation des chargement nodaux
		private void GenPonctLoad(bool drawFx, bool drawFy, bool drawFz, bool drawMx, bool drawMy, bool drawMz, bool drawNet, bool withDisplacement, bool singleColoured, out ModelVisual3D poncLoads, out TextGroupVisual3D txtLoads, out ModelVisual3D poncMLoads, out TextGroupVisual3D txtMLoads, ref bool someLabelActive) //withDisplacement for deformed view
		{
			// Every out parameter first gets an empty visual, so the caller receives a valid but
			// empty object when no load of that kind passes the filters below.
			poncLoads = new ModelVisual3D();
			txtLoads = new TextGroupVisual3D();
			poncMLoads = new ModelVisual3D();
			txtMLoads = new TextGroupVisual3D();
			// txtM collects labels for single forces and the resultant, and txtMM collects labels
			// for moments; they end up in separate text groups.
			List<TextModel3D> txtM = new List<TextModel3D>();
			List<TextModel3D> txtMM = new List<TextModel3D>();

			// Distance by which each label is pushed past the far end of its arrow, in model units
			// along the loaded axis.
			double lblOffset = (double)LabelsOffset;

			// Both sources are indexed by node number j, so the deformed positions must line up
			// one-to-one with ListNodes.
			var dispNodes = withDisplacement ? GetDispNodes() : ListNodes;



			// singleColoured forces black for both forces and moments; otherwise the configured
			// load colours are used.
			Color clr, clrM;
			if (singleColoured)
			{
				clr = System.Windows.Media.Colors.Black;
				clrM = System.Windows.Media.Colors.Black;
			}
			else
			{
				clr = PointLoadColor;
				clrM = PointMLoadColor;
			}


			// Capacity reserves two points (one segment) per enabled force component per node, and
			// four per moment because each moment is drawn as two segments; the lists still grow
			// if this is exceeded.
			var ptList = new List<System.Windows.Media.Media3D.Point3D>(((drawFx ? 2 : 0) + (drawFy ? 2 : 0) + (drawFz ? 2 : 0) + (drawNet ? 2 : 0)) * NbNodes);
			var ptListM = new List<System.Windows.Media.Media3D.Point3D>(((drawMx ? 2 : 0) + (drawMy ? 2 : 0) + (drawMz ? 2 : 0)) * 2 * NbNodes);

			// Display length per unit of load; when the option has no value, 1 is used, so one
			// load unit spans one model unit.
			double factor = (double)ForcesOptions.PonctLoads_N.Value.GetValueOrDefault(1);

			for (int j = 0; j < NbNodes; j++)
			{
				// Hidden nodes are skipped. someLabelActive becomes true for any visible node,
				// whether or not it carries loads or has labels enabled.
				if (!NodesVisible[j]) continue;
				someLabelActive = true;
				// Nodes without an entry in NodeLoads draw nothing; the list holds the node's load
				// components by position and is read by index below.
				if (NodeLoads.TryGetValue(j, out List<double> loads123456)) //charg nodale?
				{
					// Components whose magnitude is at or below double.Epsilon count as zero and
					// are not drawn. Example: node at (0,0,0), Fx = 10, factor 0.1 gives pt2 =
					// (-1,0,0), a segment from pt2 into the node, and a label at (-1 - lblOffset,
					// 0, 0).
					if (drawFx && Math.Abs(loads123456[0]) > double.Epsilon)
					{
						var pt2 = new Point3D(dispNodes[j].X - loads123456[0] * factor, dispNodes[j].Y, dispNodes[j].Z);
						ptList.Add(pt2);
						ptList.Add(dispNodes[j]);
						// The unit vector from the node to the offset point only fixes the sign of
						// the label shift; only its X part is used, which keeps the label on the
						// arrow's axis.
						var Vec = MathLib.GetVector(dispNodes[j], pt2);
						Vec.Normalize();
						var pt3 = pt2 + new Vector3D(Vec.X * lblOffset, 0, 0);
						if (LabelsActivatedInNodes[j])
							txtM.Add(new TextModel3D(Math.Abs(loads123456[0]).ToString("##0"), pt3));
					}

					// Same pattern along Y, using component 1.
					if (drawFy && Math.Abs(loads123456[1]) > double.Epsilon)
					{
						var pt2 = new Point3D(dispNodes[j].X, dispNodes[j].Y - loads123456[1] * factor, dispNodes[j].Z);
						ptList.Add(pt2);
						ptList.Add(dispNodes[j]);
						var Vec = MathLib.GetVector(dispNodes[j], pt2);
						Vec.Normalize();
						var pt3 = pt2 + new Vector3D(0, Vec.Y * lblOffset, 0);
						if (LabelsActivatedInNodes[j])
							txtM.Add(new TextModel3D(Math.Abs(loads123456[1]).ToString("##0"), pt3));
					}

					// Same pattern along Z, using component 2.
					if (drawFz && Math.Abs(loads123456[2]) > double.Epsilon)
					{
						var pt2 = new Point3D(dispNodes[j].X, dispNodes[j].Y, dispNodes[j].Z - loads123456[2] * factor);
						ptList.Add(pt2);
						ptList.Add(dispNodes[j]);
						var Vec = MathLib.GetVector(dispNodes[j], pt2);
						Vec.Normalize();
						var pt3 = pt2 + new Vector3D(0, 0, Vec.Z * lblOffset);
						if (LabelsActivatedInNodes[j])
							txtM.Add(new TextModel3D(Math.Abs(loads123456[02]).ToString("##0"), pt3));
					}

					// In a 2D model this moment is read from index 2, otherwise from index 3; the
					// test here and the value below make the same choice.
					if (drawMx && Math.Abs(loads123456[NDim == 2 ? 2 : 3]) > double.Epsilon)
					{
						double myLoads = 0;
						if (NDim == 2) myLoads = loads123456[2];
						else
							myLoads = loads123456[3];
						var pt2 = new Point3D(dispNodes[j].X - myLoads * factor, dispNodes[j].Y, dispNodes[j].Z);
						// A second point at 0.6 of the full length gets its own segment to the
						// node, so each moment appears as two overlapping arrows of different
						// lengths on one axis, stored in ptListM rather than ptList.
						var pt22 = new Point3D(dispNodes[j].X - myLoads * 0.6 * factor, dispNodes[j].Y, dispNodes[j].Z);
						ptListM.Add(pt2);
						ptListM.Add(dispNodes[j]);
						ptListM.Add(pt22);
						ptListM.Add(dispNodes[j]);
						var Vec = MathLib.GetVector(dispNodes[j], pt2);
						Vec.Normalize();
						var pt3 = pt2 + new Vector3D(Vec.X * lblOffset, 0, 0);
						if (LabelsActivatedInNodes[j])
						{
							if (NDim == 2) txtMM.Add(new TextModel3D(Math.Abs(loads123456[2]).ToString("##0"), pt3));
							else
								txtMM.Add(new TextModel3D(Math.Abs(loads123456[3]).ToString("##0"), pt3));
						}
					}

					// Moment from index 4, with the same two-segment layout along Y.
					if (drawMy && Math.Abs(loads123456[4]) > double.Epsilon)
					{
						var pt2 = new Point3D(dispNodes[j].X, dispNodes[j].Y - loads123456[4] * factor, dispNodes[j].Z);
						var pt22 = new Point3D(dispNodes[j].X, dispNodes[j].Y - loads123456[4] * 0.6 * factor, dispNodes[j].Z);
						ptListM.Add(pt2);
						ptListM.Add(dispNodes[j]);
						ptListM.Add(pt22);
						ptListM.Add(dispNodes[j]);
						var Vec = MathLib.GetVector(dispNodes[j], pt2);
						Vec.Normalize();
						var pt3 = pt2 + new Vector3D(0, Vec.Y * lblOffset, 0);
						if (LabelsActivatedInNodes[j])
							txtMM.Add(new TextModel3D(Math.Abs(loads123456[4]).ToString("##0"), pt3));
					}

					// Moment from index 5, with the same two-segment layout along Z.
					if (drawMz && Math.Abs(loads123456[5]) > double.Epsilon)
					{
						var pt2 = new Point3D(dispNodes[j].X, dispNodes[j].Y, dispNodes[j].Z - loads123456[5] * factor);
						var pt22 = new Point3D(dispNodes[j].X, dispNodes[j].Y, dispNodes[j].Z - loads123456[5] * 0.6 * factor);
						ptListM.Add(pt2);
						ptListM.Add(dispNodes[j]);
						ptListM.Add(pt22);
						ptListM.Add(dispNodes[j]);
						var Vec = MathLib.GetVector(dispNodes[j], pt2);
						Vec.Normalize();
						var pt3 = pt2 + new Vector3D(0, 0, Vec.Z * lblOffset);
						if (LabelsActivatedInNodes[j])
							txtMM.Add(new TextModel3D(Math.Abs(loads123456[5]).ToString("##0"), pt3));
					}

					// The resultant is drawn without a zero test on its components; its segment
					// runs from the combined offset point to the node.
					if (drawNet)
					{
						Point3D pt2;
						// In 2D the offset point's Z is set to 0 rather than to the node's Z, and
						// only X and Y enter the offset and the magnitude.
						if (NDim == 2)
							pt2 = new Point3D(dispNodes[j].X - loads123456[0] * factor, dispNodes[j].Y - loads123456[1] * factor, 0);
						else
							pt2 = new Point3D(dispNodes[j].X - loads123456[0] * factor, dispNodes[j].Y - loads123456[1] * factor,
								dispNodes[j].Z - loads123456[2] * factor);

						ptList.Add(pt2);
						ptList.Add(dispNodes[j]);

						// The label shows the Euclidean norm of the force components; for example
						// Fx = 3 and Fy = 4 in 2D give a label of 5.
						double Load;
						if (NDim == 2)
							Load = Math.Sqrt(Math.Pow(loads123456[0], 2) + Math.Pow(loads123456[1], 2));
						else
							Load = Math.Sqrt(Math.Pow(loads123456[0], 2) + Math.Pow(loads123456[1], 2) + Math.Pow(loads123456[2], 2));
						var Vec = MathLib.GetVector(dispNodes[j], pt2);
						Vec.Normalize();
						// Unlike the single components, the label shift here follows the full
						// direction of the resultant.
						var pt3 = pt2 + new Vector3D(Vec.X * lblOffset, Vec.Y * lblOffset, Vec.Z * lblOffset);
						if (LabelsActivatedInNodes[j]) txtM.Add(new TextModel3D(Math.Abs(Load).ToString("##0"), pt3));
					}
				}
			}

			//generate arrow based on ptsList
			if (ptList.Count > 0)
			{
				// Arrow thickness is the reciprocal of the viewport diagonal in pixels, so an 800
				// by 600 view gives 1/1000. The empty visuals are only replaced when at least one
				// point exists.
				poncLoads = new ArrowGroupVisual3D(ptList, clr, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), false, Scale);
				// The text right vector is the cross product of the camera up direction and the
				// reversed look direction, and its up vector is the camera up, so labels are laid
				// out facing the camera as it is when they are built.
				txtLoads = new TextGroupVisual3D(txtM, PlotFont.Name, PlotFont.Size, clr, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, Rot, Scale);
			}

			if (ptListM.Count > 0)
			{
				// Moment arrows form a separate group coloured clrM, returned through poncMLoads.
				poncMLoads = new ArrowGroupVisual3D(ptListM, clrM, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), false, Scale);
				txtMLoads = new TextGroupVisual3D(txtMM, PlotFont.Name, PlotFont.Size, clr, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), System.Windows.HorizontalAlignment.Center, System
					.Windows.VerticalAlignment.Center, Rot, Scale);
			}
		}

		//generation des chargements lineaires
		private void GenLinearLoads(bool withDisplacement, bool singleColoured, out ModelVisual3D distLoads, out TextGroupVisual3D txtDistLoads, ref bool someLabelActive)
		{
			// Starts from empty visuals, as for point loads, so callers get valid objects when the
			// current function has no loads.
			distLoads = new LoadsBeamVisual3D();
			txtDistLoads = new TextGroupVisual3D();

			List<TextModel3D> txtM = new List<TextModel3D>();
			double lblOffset = (double)LabelsOffset;

			var dispNodes = withDisplacement ? GetDispNodes() : ListNodes;

			Color clr;
			if (singleColoured)
				clr = System.Windows.Media.Colors.Black;
			else
			{
				clr = DistributedLoadColor;
			}

			// Length per unit of distributed load, defaulting to 1 when the option has no value.
			double factor = (double)ForcesOptions.LinDistLoads_Nm.Value.GetValueOrDefault(1);
			// This field is reset on each call and set true only when the selected distribution
			// function has an entry, even if no beam ends up drawn.
			HaveBeamDistributedLoads = false;
			var ptListDistLoad = new List<System.Windows.Media.Media3D.Point3D>();
			if (NDim == 2)
			{
				// The lookup stores its result in the class field BeamLoads, so after this call
				// that field holds the table read for _curDistrFunction.
				if (LoadVectorsDistrbeam.TryGetValue(_curDistrFunction, out BeamLoads))
				{
					HaveBeamDistributedLoads = true;
					// Capacity allows four points for each of the two components (X and Y) per
					// beam in 2D.
					ptListDistLoad = new List<System.Windows.Media.Media3D.Point3D>(8 * NbBeams);

					for (int j = 0; j < NbBeams; j++)
					{
						// Invisible beams are skipped; beams without an entry in BeamLoads draw
						// nothing.
						if (!Beams[j].Visible) continue;
						if (BeamLoads.TryGetValue(j, out List<double> loads))
						{
							// Each nonzero component makes a band: the two end nodes of the beam
							// plus the same points shifted by minus load times factor, giving a
							// quadrilateral along the beam.
							if (Math.Abs(loads[0]) > double.Epsilon) //pas vide
							{
								var pt1 = dispNodes[Beams[j].Node1];
								// In 2D the shifted points have Z fixed at 0, while the end nodes
								// keep their own Z.
								var pt2 = new Point3D(dispNodes[Beams[j].Node1].X - loads[0] * factor, dispNodes[Beams[j].Node1].Y, 0);
								var pt3 = dispNodes[Beams[j].Node2];
								var pt4 = new Point3D(dispNodes[Beams[j].Node2].X - loads[0] * factor, dispNodes[Beams[j].Node2].Y, 0);
								// AddToListt receives shifted node 1, node 1, shifted node 2 and
								// node 2; the 3D branch adds the same four points in the same
								// order one by one.
								ptListDistLoad.AddToListt(pt2, pt1, pt4, pt3);

								if (LabelsActivatedInBeams[j])
								{
									// Here someLabelActive is set only when a label is actually
									// created, unlike in the point-load method.
									someLabelActive = true;
									// The label is placed at the midpoint of the shifted edge
									// (pt6). It is then pushed along the load axis, away from the
									// beam midpoint (pt5).
									var pt5 = new Point3D(pt1.X + 0.5 * (pt3.X - pt1.X), pt1.Y + 0.5 * (pt3.Y - pt1.Y), pt1.Z + 0.5 * (pt3.Z - pt1.Z));
									var pt6 = new Point3D(pt2.X + 0.5 * (pt4.X - pt2.X), pt2.Y + 0.5 * (pt4.Y - pt2.Y), pt2.Z + 0.5 * (pt4.Z - pt2.Z));
									var pt7 = MathLib.GetVector(pt5, pt6);
									pt7.Normalize();
									var pt8 = pt6 + new Vector3D(pt7.X * lblOffset, 0, 0);
									txtM.Add(new TextModel3D(Math.Abs(loads[0]).ToString("##0"), pt8));
								}
							}

							if (Math.Abs(loads[1]) > double.Epsilon)
							{
								var pt1 = dispNodes[Beams[j].Node1];
								var pt2 = new Point3D(dispNodes[Beams[j].Node1].X, dispNodes[Beams[j].Node1].Y - loads[1] * factor, 0);
								var pt3 = dispNodes[Beams[j].Node2];
								var pt4 = new Point3D(dispNodes[Beams[j].Node2].X, dispNodes[Beams[j].Node2].Y - loads[1] * factor, 0);
								ptListDistLoad.AddToListt(pt2, pt1, pt4, pt3);

								if (LabelsActivatedInBeams[j])
								{
									someLabelActive = true;
									// Example: ends at (0,0,0) and (4,0,0), loads[1] = 5, factor
									// 0.2 give pt5 = (2,0,0), pt6 = (2,-1,0), and the label at (2,
									// -1 - lblOffset, 0).
									var pt5 = new Point3D(pt1.X + 0.5 * (pt3.X - pt1.X), pt1.Y + 0.5 * (pt3.Y - pt1.Y), pt1.Z + 0.5 * (pt3.Z - pt1.Z));
									var pt6 = new Point3D(pt2.X + 0.5 * (pt4.X - pt2.X), pt2.Y + 0.5 * (pt4.Y - pt2.Y), pt2.Z + 0.5 * (pt4.Z - pt2.Z));
									var pt7 = MathLib.GetVector(pt5, pt6);
									pt7.Normalize();
									var pt8 = pt6 + new Vector3D(0, pt7.Y * lblOffset, 0);
									txtM.Add(new TextModel3D(Math.Abs(loads[1]).ToString("##0"), pt8));
								}
							}
						}
					}
				}
			}
			else
			{
				if (LoadVectorsDistrbeam.TryGetValue(_curDistrFunction, out BeamLoads))
				{
					HaveBeamDistributedLoads = true;
					// Three components per beam in 3D, so at most twelve points per beam.
					ptListDistLoad = new List<System.Windows.Media.Media3D.Point3D>(12 * NbBeams);

					for (int j = 0; j < NbBeams; j++)
					{
						if (!Beams[j].Visible) continue;
						if (BeamLoads.TryGetValue(j, out List<double> loads))
						{
							if (Math.Abs(loads[0]) > double.Epsilon) //pas vide
							{
								var pt1 = dispNodes[Beams[j].Node1];
								// In 3D the shifted points keep the node's Y and Z and move only
								// along X.
								var pt2 = new Point3D(dispNodes[Beams[j].Node1].X - loads[0] * factor, dispNodes[Beams[j].Node1].Y,
									dispNodes[Beams[j].Node1].Z);
								var pt3 = dispNodes[Beams[j].Node2];
								var pt4 = new Point3D(dispNodes[Beams[j].Node2].X - loads[0] * factor, dispNodes[Beams[j].Node2].Y,
									dispNodes[Beams[j].Node2].Z);
								ptListDistLoad.Add(pt2);
								ptListDistLoad.Add(pt1);
								ptListDistLoad.Add(pt4);
								ptListDistLoad.Add(pt3);
								if (LabelsActivatedInBeams[j])
								{
									someLabelActive = true;
									var pt5 = new Point3D(pt1.X + 0.5 * (pt3.X - pt1.X), pt1.Y + 0.5 * (pt3.Y - pt1.Y), pt1.Z + 0.5 * (pt3.Z - pt1.Z));
									var pt6 = new Point3D(pt2.X + 0.5 * (pt4.X - pt2.X), pt2.Y + 0.5 * (pt4.Y - pt2.Y), pt2.Z + 0.5 * (pt4.Z - pt2.Z));
									var pt7 = MathLib.GetVector(pt5, pt6);
									pt7.Normalize();
									var pt8 = pt6 + new Vector3D(pt7.X * lblOffset, 0, 0);
									txtM.Add(new TextModel3D(Math.Abs(loads[0]).ToString("##0"), pt8));
								}
							}

							if (Math.Abs(loads[1]) > double.Epsilon)
							{
								var pt1 = dispNodes[Beams[j].Node1];
								// The shift is along Y only; X and Z stay those of the node.
								var pt2 = new Point3D(dispNodes[Beams[j].Node1].X, dispNodes[Beams[j].Node1].Y - loads[1] * factor,
									dispNodes[Beams[j].Node1].Z);
								var pt3 = dispNodes[Beams[j].Node2];
								var pt4 = new Point3D(dispNodes[Beams[j].Node2].X, dispNodes[Beams[j].Node2].Y - loads[1] * factor,
									dispNodes[Beams[j].Node2].Z);
								ptListDistLoad.Add(pt2);
								ptListDistLoad.Add(pt1);
								ptListDistLoad.Add(pt4);
								ptListDistLoad.Add(pt3);
								if (LabelsActivatedInBeams[j])
								{
									someLabelActive = true;
									var pt5 = new Point3D(pt1.X + 0.5 * (pt3.X - pt1.X), pt1.Y + 0.5 * (pt3.Y - pt1.Y), pt1.Z + 0.5 * (pt3.Z - pt1.Z));
									var pt6 = new Point3D(pt2.X + 0.5 * (pt4.X - pt2.X), pt2.Y + 0.5 * (pt4.Y - pt2.Y), pt2.Z + 0.5 * (pt4.Z - pt2.Z));
									var pt7 = MathLib.GetVector(pt5, pt6);
									pt7.Normalize();
									var pt8 = pt6 + new Vector3D(0, pt7.Y * lblOffset, 0);
									txtM.Add(new TextModel3D(Math.Abs(loads[1]).ToString("##0"), pt8));
								}
							}

							// The Z component is handled only in 3D, with the shift along Z.
							if (Math.Abs(loads[2]) > double.Epsilon)
							{
								var pt1 = dispNodes[Beams[j].Node1];
								var pt2 = new Point3D(dispNodes[Beams[j].Node1].X, dispNodes[Beams[j].Node1].Y,
									dispNodes[Beams[j].Node1].Z - loads[2] * factor);
								var pt3 = dispNodes[Beams[j].Node2];
								var pt4 = new Point3D(dispNodes[Beams[j].Node2].X, dispNodes[Beams[j].Node2].Y, dispNodes[Beams[j].Node2].Z - loads[2] * factor);
								ptListDistLoad.Add(pt2);
								ptListDistLoad.Add(pt1);
								ptListDistLoad.Add(pt4);
								ptListDistLoad.Add(pt3);
								if (LabelsActivatedInBeams[j])
								{
									someLabelActive = true;
									var pt5 = new Point3D(pt1.X + 0.5 * (pt3.X - pt1.X), pt1.Y + 0.5 * (pt3.Y - pt1.Y), pt1.Z + 0.5 * (pt3.Z - pt1.Z));
									var pt6 = new Point3D(pt2.X + 0.5 * (pt4.X - pt2.X), pt2.Y + 0.5 * (pt4.Y - pt2.Y), pt2.Z + 0.5 * (pt4.Z - pt2.Z));
									var pt7 = MathLib.GetVector(pt5, pt6);
									pt7.Normalize();
									var pt8 = pt6 + new Vector3D(0, 0, pt7.Z * lblOffset);
									txtM.Add(new TextModel3D(Math.Abs(loads[2]).ToString("##0"), pt8));
								}
							}
						}

					}
				}
			}

			//generate arrow based on ptsList
			if (ptListDistLoad.Count > 0)
			{
				// Band thickness uses the same reciprocal of the viewport diagonal as the
				// point-load arrows.
				double thick = 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight);
				// The fourth argument is the negation of HaveShellDistributedLoads, a field that
				// is set outside these two methods.
				distLoads = new LoadsBeamVisual3D(ptListDistLoad, clr, thick, !HaveShellDistributedLoads, Scale );
				txtDistLoads = new TextGroupVisual3D(txtM, PlotFont.Name, PlotFont.Size, clr, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), System.Windows.HorizontalAlignment.Center, System
					.Windows.VerticalAlignment.Center, Rot, Scale);
			}
		}
	}
}
