/*
 * Renders a set of 3D arrows as a few frozen meshes. Each arrow is a start/end pair of points and
 * gets a square-section shaft plus a pyramid tip, or two tips when double arrows are requested.
 * The constructor drops zero-length pairs, builds shared index buffers for up to 2000 arrows per
 * mesh, and calls Compute. The shaft thickness follows the X scale of a shared ScaleTransform3D.
 * Scale changes start a half-second timer, and the tick rebuilds the arrows only if ScaleX really
 * changed. The handler stays hooked only while the visual has a parent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

namespace Diamond.Common.Models
{
    public class ArrowGroupVisual3D : ModelVisual3D
    {
		/// <summary>
		/// The caller's list, read as consecutive start/end pairs; the constructor removes entries
		/// from it in place.
		/// </summary>
		readonly List<Point3D> _linesPoints;
		readonly int _nbLines;

		/// <summary>
		/// Shared triangle indices for 2000 arrows. Each shaft uses 30 indices (10 triangles: a cap
		/// at the start plus four sides) over 8 vertices. Each tip uses 18 indices (6 triangles: a
		/// square base plus four faces to the apex) over 5 vertices.
		/// </summary>
		private readonly Int32Collection _ind = new Int32Collection(60000);
		private readonly Int32Collection _indTip = new Int32Collection(36000);

		readonly DiffuseMaterial _matArrow;
		readonly DiffuseMaterial _matTip;
		Model3DGroup _model;
        Model3DCollection _models;

		/// <summary>
		/// Half-width of the shaft before scaling; Compute multiplies it by the current ScaleX.
		/// </summary>
		readonly double _ratio;
        readonly ScaleTransform3D _scale;
		private double _oldScale = 1;

		readonly bool _doubleArrow;

		readonly DispatcherTimer _transDelayedTimer = new DispatcherTimer();
        #region Constructor

        public ArrowGroupVisual3D(List<Point3D> linesPoints, Color colorArrow, double ratio, bool doubleArrow, ScaleTransform3D scale = null) : base()
        {
            this._linesPoints = linesPoints;
			_matTip = _matArrow = new DiffuseMaterial(new SolidColorBrush(colorArrow));
			_matTip.Freeze();

            this._ratio = ratio;
            this._doubleArrow = doubleArrow;
            _scale = scale == null ? new ScaleTransform3D(1,1,1) : scale;
            _oldScale = _scale.ScaleX;

			// The list must have an even count. After a pair is removed, i drops back by 2 so the
			// pair that moved into the slot is checked too. For example, [A,A,B,C] becomes [B,C],
			// and B,C is then tested at index 0.
			for (int i = 0; i < linesPoints.Count; i += 2)
			{
				if (linesPoints[i] == linesPoints[i + 1])
				{
					linesPoints.RemoveAt(i);
					linesPoints.RemoveAt(i);
					i -= 2;
				}
			}

			_nbLines = linesPoints.Count / 2;

			// k steps by 8 shaft vertices and l by 5 tip vertices, so arrow j's triangles point at
			// its own block of positions. The results are 60000 and 36000 indices, which fill the
			// reserved capacities exactly.
			for (int j = 0, k = 0, l = 0; j < 2000; j++, k += 8, l += 5)
			{
				_ind.Add(k);_ind.Add(k + 3);_ind.Add(k + 1);
				_ind.Add(k + 1);_ind.Add(k + 2);_ind.Add(k);

				_ind.Add(k + 0);_ind.Add(k + 4);_ind.Add(k + 6);
				_ind.Add(k + 6);_ind.Add(k + 2);_ind.Add(k);

				_ind.Add(k + 2);_ind.Add(k + 6);_ind.Add(k + 5);
				_ind.Add(k + 5);_ind.Add(k + 1);_ind.Add(k + 2);

				_ind.Add(k + 1);_ind.Add(k + 5);_ind.Add(k + 7);
				_ind.Add(k + 7);_ind.Add(k + 3);_ind.Add(k + 1);

				_ind.Add(k + 3);_ind.Add(k + 7);_ind.Add(k + 4);
				_ind.Add(k + 4);_ind.Add(k + 0);_ind.Add(k + 3);

				_indTip.Add(l);_indTip.Add(l + 3);_indTip.Add(l + 1);
				_indTip.Add(l + 1);_indTip.Add(l + 2);_indTip.Add(l);

				_indTip.Add(l + 0);_indTip.Add(l + 4);_indTip.Add(l + 3);
				_indTip.Add(l + 3);_indTip.Add(l + 4);_indTip.Add(l + 1);

				_indTip.Add(l + 1);_indTip.Add(l + 4);_indTip.Add(l + 2);
				_indTip.Add(l + 2);_indTip.Add(l + 4);_indTip.Add(l + 0);
			}

			_ind.Freeze();
			_indTip.Freeze();

            Compute();
            _scale.Changed += Scale_Changed;

            _transDelayedTimer.Tick += TransDelayedTimer_Tick;
            // 5,000,000 ticks of 100 ns is half a second.
            _transDelayedTimer.Interval = new System.TimeSpan(5000000);
			_transDelayedTimer.Start();
        }

		/// <summary>
		/// Runs once and stops. Comparing against _oldScale skips a rebuild when the scale ends
		/// where it began; the first tick after construction is one such case.
		/// </summary>
		private void TransDelayedTimer_Tick(object sender, System.EventArgs e)
		{
			_transDelayedTimer.Stop();

			if (_scale.ScaleX != _oldScale)
			{
				_oldScale = _scale.ScaleX;
				Compute();
			}
		}

		private void Scale_Changed(object sender, System.EventArgs e)
		{
			_transDelayedTimer.Start();
		}

		/// <summary>
		/// Unhooking first prevents a second subscription. Hooking again only when a parent exists
		/// keeps a detached visual from rebuilding on scale changes.
		/// </summary>
		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			base.OnVisualParentChanged(oldParent);
			_scale.Changed -= Scale_Changed;
			_transDelayedTimer.Stop();
			if (VisualTreeHelper.GetParent(this) == null) return;
			_scale.Changed += Scale_Changed;
			_transDelayedTimer.Start();
		}

        #endregion

        #region Private Method

        /// <summary>
        /// If a component is near zero, the matching axis is already perpendicular. Otherwise, the
        /// dot product of (yz/2, xz/2, -xy) with (x,y,z) is xyz/2 + xyz/2 - xyz = 0.
        /// </summary>
        Vector3D FindPerpendicular(Vector3D v)
        {
            if (v.X * v.X < double.Epsilon)
            {
                return new Vector3D(1, 0, 0);
            }
            else if (v.Y * v.Y < double.Epsilon)
            {
                return new Vector3D(0, 1, 0);
            }
            else if (v.Z * v.Z < double.Epsilon)
            {
                return new Vector3D(0, 0, 1);
            }
            else
                return new Vector3D(v.Y * v.Z * 0.5, v.X * v.Z * 0.5, -v.X * v.Y);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Positions go into chunks of 2000 arrows. Each full chunk becomes three frozen models
        /// that reuse the full index buffers, and the last partial chunk gets trimmed index lists.
        /// </summary>
        private void Compute()
        {
            Content = null;

            _model = new Model3DGroup();
            _models = new Model3DCollection();

            var p = new Point3DCollection(16000);
            var pTip = new Point3DCollection(10000);
            var pTip2 = new Point3DCollection(10000);
            Vector3D v1, v2, v3, s1, s2;
            Point3D pt;

			double distCalc, ratio, ratio3, edgeRatio;
			int i, j, j2;

            for (var l = 0; l < _nbLines; l++)
            {
                // 16000 positions equal 2000 arrows at 8 vertices each, the most the prebuilt
                // indices cover, so the chunk is emitted and new buffers begin.
                if ((i = p.Count) == 16000)
                {
					p.Freeze();
					var mesh = new MeshGeometry3D { Positions = p, TriangleIndices = _ind };mesh.Freeze();
					var myGeom = new GeometryModel3D(mesh, _matArrow) { BackMaterial = _matArrow };myGeom.Freeze();
					_models.Add(myGeom);

					pTip.Freeze();
					mesh = new MeshGeometry3D { Positions = pTip, TriangleIndices = _indTip };mesh.Freeze();
					myGeom = new GeometryModel3D(mesh, _matTip) { BackMaterial = _matTip };myGeom.Freeze();
                    _models.Add(myGeom);

					pTip2.Freeze();
					mesh = new MeshGeometry3D { Positions = pTip2, TriangleIndices = _indTip };mesh.Freeze();
					myGeom = new GeometryModel3D(mesh, _matTip) { BackMaterial = _matTip };myGeom.Freeze();
					_models.Add(myGeom);

                    p = new Point3DCollection(16000);
                    pTip = new Point3DCollection(10000);
                    pTip2 = new Point3DCollection(10000);
                    i = 0;
                }

                j2 = j = l * 2;
				j2++;

                // v3 points from the end back toward the start, so adding multiples of it to the
                // end point moves back along the arrow.
                v3 = _linesPoints[j] - _linesPoints[j2];
                distCalc = v3.Length;
				v3.Normalize();

				// The tip's half-width is five times the shaft's, and both scale with ScaleX. The
				// tip length is one eighth of the arrow length and does not scale.
				ratio = _ratio * _scale.ScaleX;
				ratio3 = ratio * 5;
				edgeRatio = distCalc / 8;
                v1 = FindPerpendicular(v3);

				// v1, v2 and v3 are mutually perpendicular, so ±v1 and ±v2 span the square
				// cross-section.
				v2 = Vector3D.CrossProduct(v3, v1);
				v1.Normalize(); v2.Normalize();

                s1 = v1 * ratio;s2 = v2 * ratio;
                p.Add(_linesPoints[j] + s1);
                p.Add(_linesPoints[j] - s1);
				p.Add(_linesPoints[j] + s2);
                p.Add(_linesPoints[j] - s2);

                // Base of the tip. For an arrow of length 8, pt lies 1 unit back from the end; the
                // shaft runs from the start to pt, and the tip from pt to the end.
                pt = _linesPoints[j2] + v3 * edgeRatio;
                p.Add(pt + s1);
                p.Add(pt - s1);
				p.Add(pt + s2);
                p.Add(pt - s2);

                pTip.Add(pt + v1 * ratio3);
                pTip.Add(pt + v1 * -ratio3);
				pTip.Add(pt + v2 * ratio3);
                pTip.Add(pt + v2 * -ratio3);
                pTip.Add(_linesPoints[j2]);

				if (_doubleArrow)
				{
					// The second tip sits two eighths back from the end and shares the same apex,
					// so it overlaps the first tip.
					pt = _linesPoints[j2] + v3 * 2 * edgeRatio;
					pTip2.Add(pt + v1 * ratio3);
					pTip2.Add(pt + v1 * -ratio3);
					pTip2.Add(pt + v2 * ratio3);
					pTip2.Add(pt + v2 * -ratio3);
					pTip2.Add(_linesPoints[j2]);
				}

            }

            if (p.Count > 0)
            {
				// Number of arrows in the last chunk. For example, with 2500 arrows the first 2000
				// are already emitted, p holds 4000 positions, and 500 arrows take 15000 shaft and
				// 9000 tip indices.
				int imod2000 = p.Count / 8;
				var newList = new Int32Collection(imod2000 * 30);
				var newTipList = new Int32Collection(imod2000 * 18);

				for (int k = 0; k < imod2000 * 30; k ++)
					newList.Add(_ind[k]);
				newList.Freeze();

				for (int k = 0; k < imod2000 * 18; k++)
					newTipList.Add(_indTip[k]);
				newTipList.Freeze();

				p.Freeze();
				var mesh = new MeshGeometry3D { Positions = p, TriangleIndices = newList };mesh.Freeze();
				var myGeom = new GeometryModel3D(mesh, _matArrow) { BackMaterial = _matArrow };
				myGeom.Freeze();
				_models.Add(myGeom);

				pTip.Freeze();
				mesh = new MeshGeometry3D { Positions = pTip, TriangleIndices = newTipList };mesh.Freeze();
				myGeom = new GeometryModel3D(mesh, _matTip) { BackMaterial = _matTip };
				myGeom.Freeze();
				_models.Add(myGeom);

				if (_doubleArrow)
				{
					pTip2.Freeze();
					mesh = new MeshGeometry3D { Positions = pTip2, TriangleIndices = newTipList };mesh.Freeze();
					myGeom = new GeometryModel3D(mesh, _matTip) { BackMaterial = _matTip };
					myGeom.Freeze();
					_models.Add(myGeom);
				}
			}

			 // Content was set to null at the start and is replaced only here, with a fully frozen
			 // group.
			 _models.Freeze();
			_model.Children = _models;
			_model.Freeze();
            Content = _model;

        }

        #endregion
    }
}
