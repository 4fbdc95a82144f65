/*
 * Declares plain data only: structs made of public fields, and enums, with no methods,
 * constructors or checks. Which fields are filled, and with what values, is decided entirely by
 * the code that writes and reads these types. Because these are structs, assigning or passing one
 * copies its fields, but reference-typed fields such as lists, dictionaries and arrays stay shared
 * by every copy. A default instance has zero numbers, false flags and null references.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Diamond.Common
{
    #region AnalisingNodesTasks struct

    /// <summary>
    /// A default Beam has every node field at zero and Visible false. Node fields that a beam kind
    /// does not use simply keep whatever was assigned, so nothing here marks them as empty.
    /// </summary>
    public struct Beam
    {
        public int Node1;

        /// <summary>
        /// Only used for Quadratic or Trilinear or trilinear-quadratic beams
        /// </summary>
        public int Node2;

        /// <summary>
        /// Only used for Trilinear or trilinear-quadratic beams
        /// </summary>
        public int Node3;

        /// <summary>
        /// Only used for Trilinear beams
        /// </summary>
        public int Node4;

        public int Section;
        public int Relax;
        public int Etiquette;
        public bool Visible;
        public int RelBeamNumber;
    }

    public struct BendingForcesInShell
    {
        public double Mx;
        public double My;
        public double Mxy;
        public double M1;
        public double M2;
        public double Alpha;
    }

    /// <summary>
    /// Displacement4 to Displacement7 stay zero in a default instance, so the field alone cannot
    /// distinguish an unused slot from a real zero displacement.
    /// </summary>
    public struct Displacement
    {
        public double Displacement1;
        public double Displacement2;
        public double Displacement3;

        //Only for 3D Trilinear beam
        public double Displacement4;

        //Only for 3D Trilinear beam
        public double Displacement5;

        //Only for 3D Trilinear beam
        public double Displacement6;

        //Only for 3D Trilinear beam
        public double Displacement7;

        /// <summary>
        /// This is a plain int rather than an enum, so values outside the listed codes are not
        /// rejected, and a default Displacement reads as code 0.
        /// </summary>
        public int TypeOfDisplacement;// 0 - translation 1 - Slope ; 2 - warping ; 3  or 4 or 5 - rotation
    }

    /// <summary>
    /// The four field names match the first four TypeOfStress members in the same order.
    /// </summary>
    public struct EIinBeam
    {
        public double AxialStiffness;
        public double BendingStiffness;

        //Only for 3D beam
        public double BendingStiffnessY;

        //Only for 3D beam
        public double BendingStiffnessZ;
    }

    /// <summary>
    /// A default Element has Id 0 and Type Beam, because Beam is the first TypeOfElement member
    /// (value 0), not None.
    /// </summary>
    public struct Element
    {
        public int Id;
        public TypeOfElement Type;
    }

    /// <summary>
    /// Node is a List&lt;int&gt; reference, so copying a Face shares one list between the copies,
    /// and a default Face has Node null. The six Min/Max bounds are independent fields, and nothing
    /// here keeps each Min at or below its Max.
    /// </summary>
    public struct Face
    {
        public int Element;
        public int NumFace;
        public int Material;
        public Vector3D Global;
        public List<int> Node;
        public bool Overlapped;
        public TypeOfElement Type;
        public double XMin;
        public double XMax;
        public double YMin;
        public double YMax;
        public double ZMin;
        public double ZMax;
    }

    public struct Fixation
    {
        /// <summary>
        /// This dictionary is shared by every copy of the Fixation and is null until assigned.
        /// </summary>
        public Dictionary<int, int> NdlCddl;
        public int Node;
    }

    public struct HyLoadsInBeam
    {
        public double Load1;
        public double Load2;
    }

    public struct MNVForcesInBeam
    {
        public double AxialForce;
        public double BendingMomentMy;
        public double BendingMomentMz;
        public double WarpingMomentMw;
        public double RadialMomentMr2;
        public double ShearForceVy;
        public double ShearForceVz;
    }

    public struct MembraneForcesInShell
    {
        public double Nx;
        public double Ny;
        public double Nxy;
        public double N1;
        public double N2;
        public double Alpha;
    }

    /// <summary>
    /// Its 30 fields share their names and order with the first 30 TypeOfNGSSD members.
    /// </summary>
    public struct NGSSDInShell
    {
        public double EpsXMean;
        public double EpsXMax;
        public double EpsXMin;
        public double EpsYMean;
        public double EpsYMax;
        public double EpsYMin;
        public double EpsXYMean;
        public double EpsXYMax;
        public double EpsXYMin;
        public double SigmaXMean;
        public double SigmaXMax;
        public double SigmaXMin;
        public double SigmaYMean;
        public double SigmaYMax;
        public double SigmaYMin;
        public double SigmaXYMean;
        public double SigmaXYMax;
        public double SigmaXYMin;
        public double TractDMean;
        public double TractDMax;
        public double CompDMean;
        public double CompDMax;
        public double APSMean;
        public double APSMax;
        public double RebarsSAMean;
        public double RebarsSAMax;
        public double RebarsSAMin;
        public double RebarsSEMean;
        public double RebarsSEMax;
        public double RebarsSEMin;
    }

    public enum NumberSections
    {
        Single,
        Multiple
    }

    public enum PlotDirection
    {
        Yaxis,
        Zaxis
    }

    public enum ResultType
    {
        Warping,
        Temperature,
        FiberStresses,
        FiberStrains,
        FiberModulus
    }

    public struct SameDef
    {
        public int SlaveNode;
        public int MasterNode;
    }

    /// <summary>
    /// Because None is declared last, default(Scenario) is Mechanical, not None.
    /// </summary>
    public enum Scenario
    {
        Mechanical,
        Torsion,
        OldTemperat,
        Temperature,
        StressesStrainsOrModulusInFibers,
        None
    }

    public struct Shell
    {
        public int Node1;
        public int Node2;
        public int Node3;
        public int Node4;
        public int Section;
        public int Etiquette;
        public bool Visible;
    }

    public struct Solid
    {
        public int Frontier1;
        public int Frontier2;
        public int Frontier3;
        public int Frontier4;
        public int Frontier5;
        public int Frontier6;
        public int VoidSurf1;
        public int VoidSurf2;
        public int VoidSurf3;
        public int VoidSurf4;
        public int VoidSurf5;
        public int VoidSurf6;
        public int VoidSurf7;
        public int VoidSurf8;
        public int Material;
        public int Etiquette;
        public int Node1;
        public int Node2;
        public int Node3;
        public int Node4;
        public int Node5;
        public int Node6;
        public int Node7;
        public int Node8;
        public bool Visible;
    }

    /// <summary>
    /// Unlike the other element structs, only the first end is an int. Node2 is a Point3D position,
    /// so the second end is a point in space rather than an integer reference. Nothing here
    /// normalizes DirVector.
    /// </summary>
    public struct Spring
    {
        public int Node1;
        public Point3D Node2;
        public int Etiquette;
        public bool Visible;
        public Vector3D DirVector;
    }

    /// <summary>
    /// Both arrays are null by default and shared between copies, and nothing ties their lengths to
    /// each other.
    /// </summary>
    public struct StepTempOld
    {
        public double[] Temperatures;
        public double[] TVoids;
        public double Time;

        public int ElementSection;
        public int PointSection;
    }

    /// <summary>
    /// Used to store truss
    /// </summary>
    public struct Truss
    {
        /// <summary>
        /// Rod start node #
        /// </summary>
        public int Node1;

        /// <summary>
        /// Rod end node #
        /// </summary>
        public int Node2;

        /// <summary>
        /// Rod cross-sectional properties number #
        /// </summary>
        public int Section;

        /// <summary>
        /// Element ID
        /// </summary>
        public int Etiquette;

        public bool Visible;
    }

    #endregion 

    #region Enums

    public enum TypeOfPaint
    {
        Color,
        Gray,
        Isolines
    }

    /// <summary>
    /// Underlying values follow declaration order, from Beam = 0 to None = 6, so an unset
    /// TypeOfElement reads as Beam.
    /// </summary>
    public enum TypeOfElement
    {
        Beam,
        Shell,
        Solid,
        Truss,
	    Spring,
        Relaxation,
        None
    }

    /// <summary>
    /// The members mirror the NGSSDInShell fields one for one in the same order. None is appended
    /// as value 30, so the default value is EpsXMean, not None.
    /// </summary>
    public enum TypeOfNGSSD
    {
        EpsXMean,
        EpsXMax,
        EpsXMin,
        EpsYMean,
        EpsYMax,
        EpsYMin,
        EpsXYMean,
        EpsXYMax,
        EpsXYMin,
        SigmaXMean,
        SigmaXMax,
        SigmaXMin,
        SigmaYMean,
        SigmaYMax,
        SigmaYMin,
        SigmaXYMean,
        SigmaXYMax,
        SigmaXYMin,

        TractDMean,
        TractDMax,

        CompDMean,
        CompDMax,

        APSMean,
        APSMax,

        RebarsSAMean,
        RebarsSAMax,
        RebarsSAMin,

        RebarsSEMean,
        RebarsSEMax,
        RebarsSEMin,
        None
    };

    /// <summary>
    /// None is declared last, so an unset TypeOfStress reads as AxialStiffness.
    /// </summary>
    public enum TypeOfStress
    {
        AxialStiffness,
        BendingStiffness,
        BendingStiffnessY,
        BendingStiffnessZ,
        AxialForce,
        ShearVy,
        ShearVz,
        BendingMy,
        BendingMz,
        BendingMw,
        StressNx,
        StressNy,
        StressNxy,
        StressMx,
        StressMy,
        StressMxy,
        StressN1,
        StressN2,
        StressN1N2,
        StressM1,
        StressM2,
        StressM1M2,
        None
    }

    #endregion

    /// <summary>
    /// Each unit label is a string that is null by default; nothing here links a label to the
    /// values it describes.
    /// </summary>
    public struct Units
    {
        public string unitsDisplacement;
        public string unitsRotation;
        public string unitsForce;
        public string unitsBendingMoment;
        public string unitsStress;
        public string unitsForcePerLength;
        public string unitsBendingMomentPerLength;
    }
}
