/*
 * Plain data holders for simulation results per time step: line loads, fire steps, temperatures
 * per section, displacements with element forces and their extremes, and fiber stresses, strains
 * and moduli. Most fields are public and start unset; only the nested result containers are
 * created eagerly.
 */
using System.Collections.Generic;
using Diamond.Common.Parser;

namespace Diamond.Common
{
    /// <summary>
    /// Load values at two points, 1 and 2, each with x, y and z parts.
    /// </summary>
    public class TrapLoad
    {
		//TrapLoad = charregement lineaire
		public double Load1x;//charge vertical
		public double Load1y;//charge horizontale
		public double Load1z;//charge perp
		public double Load2x;
		public double Load2y;
		public double Load2z;

		/// <summary>
		/// Overloads rather than overrides object.ToString. nDim 2 drops the z parts: Load1x=1,
		/// Load1y=2, Load2x=3, Load2y=4 gives "1 ; 2 ; 3 ; 4". Any other nDim gives all six values.
		/// </summary>
		public string ToString(int nDim)
		{
	    	if ( nDim == 2 )
				return Load1x.ToString() + " ; " + Load1y.ToString() + " ; " + Load2x.ToString() + " ; " + Load2y.ToString();
			else
				return Load1x.ToString() + " ; " + Load1y.ToString() + " ; " + Load1z.ToString() + " ; " +
					Load2x.ToString() + " ; " + Load2y.ToString() + " ; " + Load2z.ToString();

		}
    }

    /// <summary>
    /// Fire data for one time step: a centre point, sizes, a rate value and a type label.
    /// </summary>
    public class StepLFire
    {
        public double CenterX;
        public double CenterY;
        public double CenterZ;
        public double Height;
        public double D;
        public double RHR;
        public double Time;
        public string Type;
    }

    public class DeformVect
    {
        public double X;
        public double Y;
        public double Z;
    }


    /// <summary>
    /// Temperatures for one element/point section at one time; the arrays are null until filled.
    /// </summary>
    public class StepTemp
    {
        public double[] Temperatures;
        public double[] TVoids;
        public double Time;
        public int ElementSection;
        public int PointSection;
    }

    /// <summary>
    /// Time series of StepTemp for one element/point section; the list starts empty.
    /// </summary>
    public class SectionTemps
    {
        public int ElementSection;
        public int PointSection;
        public List<StepTemp> StepTemps = new List<StepTemp>();
    }

    /// <summary>
    /// Plot switches: only LoadsXYZ starts on.
    /// </summary>
    public class LoadFunctionPlot
    {
        public bool LoadsXYZ = true;
        public bool LoadsX = false;
        public bool LoadxY = false;
        public bool LoadsZ = false;
        public bool LoadsNet = false;
        public bool DistLoad = false;
    }

    /// <summary>
    /// All results for one time step. The arrays and dictionaries stay null until a reader fills
    /// them.
    /// </summary>
    public class StepDisp
    {
		public Displacement[] Displacements;
		public MNVForcesInBeam[,] MNVForcesInBeams;
		public EIinBeam[,] EIinBeams;
		public BendingForcesInShell[,] BendingForcesInShells;
		public MembraneForcesInShell[,] MembraneForcesInShells;
		public NGSSDInShell[,] NGSSDInShells;

        public Dictionary<int, HyLoadsInBeam> HyLoadsInBeams;
        public Dictionary<int, DeformVect> DeformVectsV;
        public Dictionary<int, DeformVect> DeformVectsA;

        /// <summary>
        /// Created eagerly, so these three are never null on a new instance.
        /// </summary>
        public ValuesInBeamsSections stressesInBeamSections = new ValuesInBeamsSections();
        public ValuesInBeamsSections strainsInBeamSections  = new ValuesInBeamsSections();
        public ValuesInBeamsSections modulusInBeamSections   = new ValuesInBeamsSections();

        /// <summary>
        /// The min/max fields start at 0 and hold real extremes only after they are assigned.
        /// </summary>
        public double MaxNx;
        public double MaxNy;
        public double MaxNxy;
        public double MinNx;
        public double MinNy;
        public double MinNxy;

        public double MaxMx;
        public double MaxMy;
        public double MaxMxy;
        public double MinMx;
        public double MinMy;
        public double MinMxy;

        public double MinAF;
        public double MaxAF;

        public double MinBMMy;
        public double MaxBMMy;
        public double MinBMMz;
        public double MaxBMMz;
        public double MinBMMw;
        public double MaxBMMw;

        public double MinVy;
        public double MaxVy;
        public double MinVz;
        public double MaxVz;

        public double MinAS;
        public double MaxAS;
        public double MinBS;
        public double MaxBS;

        public double MinBSy;
        public double MaxBSy;
        public double MinBSz;
        public double MaxBSz;

        public double MinEpsX;
        public double MaxEpsX;
        public double MinEpsY;
        public double MaxEpsY;
        public double MinEpsXY;
        public double MaxEpsXY;

        public double MinSigmaX;
        public double MaxSigmaX;
        public double MinSigmaY;
        public double MaxSigmaY;
        public double MinSigmaXY;
        public double MaxSigmaXY;

        public double MinTractD;
        public double MaxTractD;
        public double MinCompD;
        public double MaxCompD;

        public double MinApSA;
        public double MaxApSA;
        public double MinRebarsSA;
        public double MaxRebarsSA;
        public double MinRebarsSE;
        public double MaxRebarsSE;

        public double[] NInTrusses;
        public double[] PressNx;
        public Dictionary<int, List<double>> ReactionsFromNode;
        public double[] SoilNx;

        public double Time;
    }

    public class StepValuesInFibers
    {
        /// <summary>
        /// This class contains the stresses, strains, Young's modulus for all the fibers associated to all the bar elements for one time step
        /// </summary>
        public double Time;
        /// <summary>
        /// Created eagerly, so a new step always has three empty fiber containers.
        /// </summary>
        public FiberValuesInBeamElements StressesInBeamElems = new FiberValuesInBeamElements();
        public FiberValuesInBeamElements StrainsInBeamElems = new FiberValuesInBeamElements();
        public FiberValuesInBeamElements ModulusInBeamElems = new FiberValuesInBeamElements();
    }
}
