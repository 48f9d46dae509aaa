/*
 * Designs a bolted end-plate moment connection, with one bolt row outside and one inside the
 * beam's tension flange, for a factored moment Mu. All work happens in the constructor. If the
 * beam's own moment capacity is below Mu, both designs are zeroed with a warning. Otherwise it
 * produces a thick-plate design, with bolts sized from bolt tension alone and the plate from Yp.
 * It also produces a thin-plate design, stepping the bolt diameter up until the prying-reduced
 * capacity from fPhiMqmax reaches Mu.
 */
using Android.Content;
// from android
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace steeldesign
{
    public class BeamMoment4E
    {
        private double[] vx;
        private double[] vy;
        double Fy;
        double Mu;

        double d0;
        double d1;
        double h0;
        double h1;
        double pext;
        double pfo;
        double pfi;
        double s;
        double g;
        double ae;
        const double phi = 0.75;
        const double phib = 0.9;
        string tag = "BeamMoment4E";
        Context ctx;
        double Ft;
        double PTe;
        double db;
        double bi;
        Beam _beam;
        double _thinplate;
        double _bolt_max;
        double _thickplate;
        double _bolt_min;
        double _phiMnp_thickpl;
        double _phiMnp_thinpl;
        double _phiMq_thinpl;
        double _phiMq_thickpl;
        List<string> _warnings_thinpl;
        List<string> _warnings_thickpl;
        List<string> _errors;
        public Shape Beam { get; private set; }

        public MyDouble phiMnp_thickpl
        {
            get { return new MyDouble(_phiMnp_thickpl * 1e-6, Unit.kNm); }
        }
        public MyDouble TpThickPLate
        {
            get { return new MyDouble(_thickplate, Unit.mm); }
        }
        public MyDouble BoltDiaMin_thickplate_design
        {
            get { return new MyDouble(_bolt_min, Unit.mm); }
        }


        public BeamMoment4E(Context ctx, Beam tbeam, MyDouble tBi, MyDouble tpext, MyDouble tpfo, MyDouble tpfi, MyDouble tg, MyDouble tae, MyDouble tFy, MyDouble tFt, MyDouble tdbolt, MyDouble tMu)
        {

            this.ctx = ctx;
            this.Fy = tFy.v; // MPa
            this.Mu = tMu.v; // N mm

            this._beam = tbeam;
            this.g = tg.v;
            // s is half of √(g·bf), and pfi is capped at s before h1 and Yp use it.
            this.s = 0.5 * Math.Sqrt(this.g * this._beam.bf.v);
            this.pfi = tpfi.v;
            this.pfi = Math.Min(this.s, this.pfi);
            this.pfo = tpfo.v;
            this.pext = tpext.v;
            this.ae = tae.v;

            // h0 and h1 locate the outer and inner bolt rows from the beam's far face; d0 and d1
            // measure them from the compression flange centreline and serve as the bolt lever
            // arms.
            this.h1 = _beam.d.v - _beam.tf.v - pfi;
            this.d1 = h1 - _beam.tf.v / 2;
            this.h0 = _beam.d.v + tpfo.v;
            this.d0 = h0 - (_beam.tf.v / 2);
            this.bi = Math.Min(tBi.v, _beam.bf.v + 25.4);// the additional 25.4 is required for lateral support extension of the column flange beyond the beam flange


            this.db = tdbolt.v;
            this.Ft = tFt.v;
            this.PTe = 0.7 * this.Ft;

            // Qpr against bolt diameter for Linterp; the last point at 1e6 holds the value at
            // 0.25·PTe for every diameter from 25.4 up.
            this.vx = new double[] { 0, 15.875, 19.05, 22.225, 25.4, 1e6 };
            this.vy = new double[] { phi * PTe, phi * PTe, 0.5 * PTe, 0.375 * PTe, 0.25 * PTe ,0.25*PTe};


            _warnings_thickpl = new List<string>();
            _warnings_thinpl = new List<string>();
            //endplate preferred design calculation
            IbeamSectionAISC I = new IbeamSectionAISC(_beam, tFy);
            
            if (I.SecMomentCapacity.v < this.Mu)
            {
                _thinplate = 0;
                _thickplate = 0;
                _bolt_max = 0;
                _bolt_min = 0;
              
               
                _warnings_thickpl.Add(ctx.GetString(Resource.String.warnings_thinpl35));
                _warnings_thinpl.Add(ctx.GetString(Resource.String.warnings_thinpl35));

            }else
            {
                    // Mu = φ·2·(π db²/4)·Ft·(d0 + d1), solved for db: two bolts per row acting at
                    // d0 and d1.
                    this._bolt_min = Math.Sqrt(2 * this.Mu / Math.PI / phi / Ft / (d0 + d1));
                if (db < _bolt_min)
                {
                     _warnings_thickpl.Add(ctx.GetString(Resource.String.dbloman));
                }

                double F1 = Ft * Math.PI * _bolt_min * _bolt_min / 4;
                // Because _bolt_min came from the same expression, this equals Mu up to rounding,
                // so the thick plate is sized for 1.11·Mu.
                this._phiMq_thickpl = 1.50 * F1 * (d0 + d1);
                this._phiMnp_thickpl = this._phiMq_thickpl;

                this._thickplate = Math.Sqrt((1.11 * _phiMq_thickpl) / (phib * Fy * Yp));
                // Both thicknesses solve φb·Fy·tp²·Yp = moment; Yp depends only on geometry, not
                // on tp.
                this._thinplate = Math.Sqrt(Mu / (phib * Fy * Yp));

                // Bolt diameter has to be the minimum of the required (by yield line analysis) and the max bolt dia
                this._bolt_max = Math.Min(_bolt_min, db);
                
                double ai = _fai(_bolt_max, _thinplate);
                var  _phiMnp_thinpl = fPhiMqmax(ref _bolt_max, ref _thinplate, ai);
                // Each call raises _bolt_max by 1 and returns null once it passes 64 or a check
                // fails, so the loop stops there; if it stops on a value, that value is at least
                // Mu.
                while (_phiMnp_thinpl.HasValue && (_phiMnp_thinpl.Value < Mu))
                { 
                        _phiMnp_thinpl = fPhiMqmax(ref _bolt_max, ref _thinplate, ai); 
                }

                if (db < _bolt_max)
                {
                    _warnings_thinpl.Add(ctx.GetString(Resource.String.dbloman));
                }
                // A null result means the search ended on a failed check, so the thin-plate
                // thickness is reported as 0.
                if (_phiMnp_thinpl.HasValue == false)
                {
                    this._thinplate = 0.0;
                }
                Util.LogInfo(tag, "endplate design successfull");
            }



        }
        public MyDouble TpThinPlate { get { return new MyDouble(_thinplate, Unit.mm); } }
        public MyDouble BoltDiaThinPlate { get { return new MyDouble(_bolt_max, Unit.mm); } }
        public List<string> ThickPlDesignWarnings { get { return _warnings_thickpl; } }
        public List<string> ThinPlDesignWarnings { get { return _warnings_thinpl; } }

        // commonly called this.Yline, given them as in the literature
        public double Yp
        {
            get
            {
                return (bi * (this.h1 * (1.0 / pfi + 1.0 / s) + this.h0 / pfo - 0.5)) / 2 + 2 * this.h1 * (pfi + this.s) / g;
            }
        }

        //calculated as given in bleck's thesis.
        //note: fai is generally the lever arm distance from the bolt row to the flange.
        //ai has the same units as db, tp
        private double _fai(double dbolt, double tp)
        {
            // Turns negative when (tp/dbolt)³ < 0.085/3.682, that is, when tp is below about
            // 0.285·dbolt, which fPhiMqmax rejects.
            return (3.682 * Math.Pow(tp / dbolt, 3) - 0.085) * 25.4;
        }

        private double _fw1(double dbolt)
        {
            // Negative once dbolt + 1.587 exceeds bi/2, which fPhiMqmax rejects.
            return bi / 2 - ((dbolt) + 1.587);
        }

        //it is generally the distance between the lines of action of the inner most yield line and the outermost yield line
        private double _fFi(double dbolt, double tp)
        {
            double w1 = _fw1(dbolt);
            double num = (tp * tp * Fy * (0.85 * bi / 2 + 0.8 * w1)) + Math.PI * Math.Pow(dbolt, 3) * Ft / 8;
            double denom = 4 * pfi;
            return num / denom;
        }





        /// <summary>
        /// Raises _db by 1 before anything else, so the caller's diameter grows even when null is
        /// returned; _tp is left unchanged. Returns null, with a thin-plate warning, for a diameter
        /// above 64, a negative ai, a negative w1 or a negative value under the root of the
        /// bare-bolt prying force.
        /// </summary>
        private double? fPhiMqmax(ref double _db, ref double _tp, double ai)
        {
            _db = _db + 1;

            Util.LogInfo(tag, "bolt dia = " + _db.ToString());
            Util.LogInfo(tag, "thin pl = " + _tp.ToString());

            if (_db > 64) // max bolt dia
            {
                _warnings_thinpl.Add(ctx.GetString(Resource.String.dboltgreat));
                return null;
            }


            ai = _fai(_db, _tp);



            if (ai < 0)
            {
                _warnings_thinpl.Add(ctx.GetString(Resource.String.localbenda));
                return null;
            }

            double FI = _fFi(_db, _tp);


            double w1 = _fw1(_db);
            if (w1 < 0)
            {
                _warnings_thinpl.Add(ctx.GetString(Resource.String.localbending));
                return null;
            }
            double cut = Fy * Fy - 3 * Math.Pow(FI / (w1 * _tp), 2);
            if (cut < 0)
            {
                _warnings_thinpl.Add(ctx.GetString(Resource.String.YieldLimitForStress));
                return null;
            }
            //bare bolts:
            double q1 = (w1 * _tp * _tp) / (4 * ai) * Math.Sqrt(cut);

            // modified or preloaded bolts
            double ae1 = Math.Min(ai, ae);
            // For preloaded bolts, the prying force repeats q1 with the lever arm capped at ae and
            // the flange force scaled by pfi/pfo.
            double FIpre = FI * pfi / pfo;
            double q2 = (w1 * _tp * _tp) / (4 * ae1) * Math.Sqrt((Fy * Fy) - 3 * Math.Pow(FIpre / (w1 * _tp), 2));
            double At = (Math.PI * _db * _db * Ft) / 4;
            double Qpr = Linterp(vx, vy, _db); // interpolate as given in table 10


            List<double> C = new List<double>();

            // Four combinations of the two rows, each row giving either 2·(At − q)·d with prying
            // or 2·Qpr·d; the largest governs and is factored by φ.
            C.Add(2 * (At - q2) * d0 + 2 * (At - q1) * d1);
            C.Add(2 * (At - q2) * d0 + 2 * Qpr * d1);
            C.Add(2 * (At - q1) * d1 + 2 * Qpr * d0);
            C.Add(2 * Qpr * (d0 + d1));




            return C.Max() * phi;


        }
        /// <summary>
        /// Interpolates on the first interval whose upper end exceeds x; x must satisfy 0 ≤ x &lt;
        /// 1e6 so both indices stay inside the arrays. Example: x=20 lies between 19.05 and 22.225
        /// and gives about 0.463·PTe.
        /// </summary>
        private double Linterp(double[] lvx, double[] lvy, double x)
        {

            int i = 0;
            foreach (var v in lvx)
            {

                if (x < v) { break; }
                ++i;
            }
            int i1 = i;
            --i;
            return ((lvy[i1] - lvy[i]) / (lvx[i1] - lvx[i])) * (x - lvx[i]) + lvy[i];
        }
    }
}
