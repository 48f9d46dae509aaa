/*
 * Checks a bolt under shear combined with axial force: the constructor stores loads, bolt counts
 * and tensile strength, and each property recomputes area, stresses and design strengths on
 * demand, feeding Ratio's verdict. Pu at or below 1e-6, zero included, counts as tension; a larger
 * Pu is compression, where friction offsets shear.
 */
using System;

namespace steeldesign{
    class Bolt{
        MyDouble _Pu, _Vu, _tdb, _tFu, _phiFunt;
        double _nt, _nv, _fricCoef;
        const double zero = 0.000001;
        public Bolt (MyDouble tfu, MyDouble tdb, double friction,
                     MyDouble Pu, MyDouble Vu, double nt, double nv){
            _Vu = Vu;
            _Pu = Pu;
            _nt = nt;
            _nv = nv;
            _tdb = tdb;
            _fricCoef = friction;
            _tFu = tfu;
            // Design tensile strength, 0.75 of the tensile value; e.g. 800 gives 600 MPa.
            _phiFunt = new MyDouble (0.75 * _tFu.v, Unit.MPa); 
        }

        public Bolt (MyDouble tfunominal_per_ASTM, MyDouble tdb){
            _Vu = new MyDouble ();
            _Pu = new MyDouble ();
            _nt = 0;
            _nv = 0;
            _tdb = tdb;
            _fricCoef = 0;
            _tFu = tfunominal_per_ASTM;
            _phiFunt = new MyDouble (0.75 * _tFu.v, Unit.MPa); 
        }

        bool InTension {
            get {
                return _Pu.v <= zero;
            }
        }

        /// <summary>
        /// Compression clamping the joint lets friction take part of the shear magnitude; the
        /// result never goes below zero, e.g. Vu 10 kN, mu 0.3, Pu 20 kN gives 4 kN.
        /// </summary>
        MyDouble VuNet {
            get {
                return new MyDouble (Math.Max (0, Math.Abs (_Vu.v) - _fricCoef * _Pu.v)
                                                   , Unit.N);
            }
        }

       public MyDouble Ab{
            get {
                // pi d²/4; e.g. d 20 mm gives about 314.16 mm2.
                return new MyDouble (Math.PI * Math.Pow (_tdb.v, 2) / 4
                                                        , Unit.mm2);
            }
        }

        public MyDouble fuv{
            get{
                if (InTension) {
                    return new MyDouble (Math.Abs (_Vu.v) / (_nv * Ab.v)
                                                          , Unit.MPa);
                } else{
                    return new MyDouble (VuNet.v/(_nv*Ab.v),Unit.MPa);
                }
            }
        }

        /// <summary>
        /// Pu is negated so tension gives a positive stress: -120000 N over 2 bolts of 300 mm2
        /// gives 200 MPa. Compression gives 0.
        /// </summary>
        public MyDouble fut{
            get {
                if (InTension) {
                    return new MyDouble (-_Pu.v / (_nt * Ab.v)
                                                    , Unit.MPa);
                } else{
                    return new MyDouble (0, Unit.MPa); 
                }
            }
        }

        public MyDouble phiFv{
            get {
                return new MyDouble (0.6 * _tFu.v, Unit.MPa);
            }
        }

        /// <summary>
        /// Tensile strength reduced by the shear present, capped at phiFunt and floored at 0; e.g.
        /// Fu 800 gives phiFunt 600 and phiFv 480, and fuv 240 then gives 780 − 300 = 480.
        /// </summary>
        public MyDouble phiFt{
            get{
                if (fuv.isEqual (new MyDouble ())) {
                    return _phiFunt; 
                }
                return new MyDouble (Math.Min (_phiFunt.v, Math.Max (1.3*_phiFunt.v-fuv.v/phiFv.v*_phiFunt.v, 0)), Unit.MPa);
            }
        }

        /// <summary>
        /// Compression returns the shear ratio alone, with no verdict. In tension the larger ratio
        /// is reported, a tie going to tension, and FAIL means above 1; e.g. shear 0.5 against
        /// tension 0.625 reports tension, passing.
        /// </summary>
        public string Ratio{
            get {
                double shearRatio = fuv.v / phiFv.v;
                if (!InTension) {
                    return Util.r2str (shearRatio, 2);
                }
                if (phiFt.isEqual (new MyDouble ())) {
                    return "∞" + ", FAIL";
                }
                double tensileRatio = fut.v / phiFt.v;
                string res;
                if (shearRatio > tensileRatio) {
                    res = Util.r2str (shearRatio, 2) + " (shear)";
                    if (shearRatio > 1) {
                        res += ", FAIL";
                        return res;
                    }
                    res += ", PASS";
                    return res;
                }
                res = Util.r2str (tensileRatio, 2) + " (tension)";
                if(tensileRatio > 1){
                    res += ", FAIL";
                    return res;
                }
                res += ", PASS";
                return res;
            }
        }

        /// <summary>
        /// Clearance steps up above 25.4 mm: 20 mm gives 20 + 12.7 = 32.7 mm, 30 mm gives 30 +
        /// 19.05 = 49.05 mm, and the result is then converted back to db's unit.
        /// </summary>
        public static MyDouble GetMinimumPitch (MyDouble db){
            MyDouble MinPitch;
            // db.v is in millimetres, whatever unit db carries.
            if (db.v > 25.4) {
                MinPitch = new MyDouble (db.v + 0.75 * 25.4, Unit.mm);
            } else{
                MinPitch = new MyDouble (db.v + 0.5 * 25.4, Unit.mm);
            }
            return MinPitch.toUnit(db.mUnit);
        }

        public static MyDouble GetEdgeDistance (MyDouble db){
            // E.g. 20 mm gives 35 mm, kept in the diameter's unit.
            return new MyDouble (1.75 * db.mValue, db.mUnit);   
        }
    }
}
