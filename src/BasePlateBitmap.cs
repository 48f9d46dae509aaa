/*
 * Draws a base plate and its pedestal to scale on an Android canvas, plus rotated dimension lines
 * labelled with their length. The constructor fixes one scale from the pedestal size and a centre
 * point, and builds both outlines as rectangles at the origin. The draw methods translate each
 * outline so its centre lands on the bitmap centre. The constructor does not set canvas or mpaint,
 * so the caller must assign both before calling any draw method.
 */
using System;
using System.Linq;
using Android.Graphics;

namespace steeldesign
{
    class BasePlateBitmap
    {
        public Canvas canvas;
        public Bitmap mbitmap_final;
        public MyDouble mBp;
        public MyDouble mNp;
        public MyDouble mBi;
        public MyDouble mNi;
        public float mfBp;
        public float mfNp;
        public float mfBi;
        public float mfNi;
        public int mbitmapWidth;
        public int mbitmapHeight;
        public double mscale_geom;
        public float mx0;
        public float my0;
        public float mtxtht;
        public PointF[] mPts_ped;
        public PointF[] mPts_bp;
        public Paint mpaint;
        UnitType _unitype;
        public BasePlateBitmap(UnitType ut, Bitmap bitmap, int txtht, MyDouble Bp, MyDouble Np, MyDouble Bi, MyDouble Ni)
        {
            _unitype = ut;
            this.mbitmap_final = bitmap;
            this.mBi = Bi;
            this.mNi = Ni;
            this.mBp = Bp;
            this.mNp = Np;

            
                mbitmapWidth = bitmap.Width;
                // The drawing area is treated as a square whose side is the bitmap width, whatever
                // the bitmap's real height.
                mbitmapHeight = mbitmapWidth;

                // Pixels per length unit, chosen so the larger pedestal side spans 60% of the
                // width; the plate uses the same scale so the two stay in proportion. Example:
                // width 800 and a 600×400 pedestal give 0.8, so mfBp=480 and mfNp=320.
                mscale_geom = (mbitmapWidth * 0.6) / Math.Max(Bp.v, Np.v);
                mfBp = (float)(Bp.v * mscale_geom);
                mfNp = (float)(Np.v * mscale_geom);
                mfBi = (float)(Bi.v * mscale_geom);
                mfNi = (float)(Ni.v * mscale_geom);
              
                
           

            mx0 = mbitmapWidth / 2f;
            my0 = mbitmapHeight / 2f;
            this.mtxtht = txtht;

            // Corners run from the top-left at the origin around the rectangle; the draw methods
            // shift them to the centre later.
            this.mPts_ped = new PointF[4];
            mPts_ped[0] = new PointF(0, 0);  // use
            mPts_ped[1] = new PointF(mfBp, 0); // use
            mPts_ped[2] = new PointF(mPts_ped[1].X, mfNp);  // use 
            mPts_ped[3] = new PointF(mPts_ped[0].X, mPts_ped[2].Y); // use

            this.mPts_bp = new PointF[4];
            mPts_bp[0] = new PointF(0, 0); // use
            mPts_bp[1] = new PointF(mfBi, 0); // use
            mPts_bp[2] = new PointF(mfBi, mfNi); // use
            mPts_bp[3] = new PointF(0, mfNi); // use
        }

        public void drawBitmapPed()
        {
            // DrawLines reads every four floats as a separate segment, so each corner appears
            // twice to close the four edges.
            float[] ptsplotm = { mPts_ped[0].X, mPts_ped[0].Y, 
                                mPts_ped[1].X, mPts_ped[1].Y, 
                                mPts_ped[1].X, mPts_ped[1].Y, 
                                mPts_ped[2].X, mPts_ped[2].Y, 

                                mPts_ped[2].X, mPts_ped[2].Y, 
                                mPts_ped[3].X, mPts_ped[3].Y,                               
                                   
                                mPts_ped[3].X, mPts_ped[3].Y, 
                                mPts_ped[0].X, mPts_ped[0].Y }; // outline of the pedestal

            Matrix mat = new Matrix();

            // Moving the top-left back by half the size from (mx0, my0) centres the outline there.
            mat.SetTranslate(mx0 - (mfBp / 2), my0 - (mfNp / 2));
            mat.MapPoints(ptsplotm);
            canvas.DrawLines(ptsplotm, mpaint);
        }

        /// <summary>
        /// Builds the dimension along the local x axis. Extension lines run from hW to extL1 + dimD
        /// at both ends. The dimension line sits at height extL1, with arrowheads l02 long and l01
        /// wide. The whole symbol is then rotated by dtheta degrees about the local origin and
        /// shifted by (dx, dy). Every size derives from the text height, so scale_dimoverall
        /// enlarges the whole symbol.
        /// </summary>
        public void drawDim(MyDouble length, float extL1, float dx, float dy, float dtheta,float scale_dimoverall)
        {
            float dimlength = (float)(length.v * mscale_geom);

            float txtht = scale_dimoverall*this.mtxtht;
            float dimD = txtht / 2;
            float l01 = txtht / 2.5f;
            float hW = txtht / 4.5f;
            float l02 = txtht;

            PointF[] dimpts = new PointF[13];
            dimpts[0] = new PointF(0, 0);
            dimpts[1] = new PointF(dimlength, 0);
            dimpts[2] = new PointF(0, hW);
            dimpts[3] = new PointF(0, extL1);
            dimpts[4] = new PointF(0, dimpts[3].Y + dimD);
            dimpts[5] = new PointF(l02, dimpts[3].Y - (l01 / 2));
            dimpts[6] = new PointF(l02, dimpts[5].Y + l01);
            dimpts[7] = new PointF(dimpts[1].X - l02, dimpts[5].Y);
            dimpts[8] = new PointF(dimpts[7].X, dimpts[6].Y);
            dimpts[9] = new PointF(dimpts[1].X, dimpts[3].Y);
            dimpts[10] = new PointF(dimpts[1].X, dimpts[4].Y);
            dimpts[11] = new PointF(dimpts[1].X, dimpts[2].Y);

            float[] dimplotm = { dimpts[2].X, dimpts[2].Y, dimpts[4].X, dimpts[4].Y, 
                                 dimpts[10].X, dimpts[10].Y, dimpts[11].X, dimpts[11].Y, 

                                dimpts[3].X, dimpts[3].Y, dimpts[9].X, dimpts[9].Y, // the 1-2 of dimension plot
                                dimpts[3].X, dimpts[3].Y, dimpts[5].X, dimpts[5].Y, // the arrow head
                                dimpts[3].X, dimpts[3].Y, dimpts[6].X, dimpts[6].Y, // the arrow head 
                                                    
                                   dimpts[7].X, dimpts[7].Y, dimpts[9].X, dimpts[9].Y,
                                dimpts[8].X, dimpts[8].Y, dimpts[9].X, dimpts[9].Y };

            Paint p = new Paint(mpaint);
            p.TextSize = txtht;
            p.TextAlign = Paint.Align.Center; // ALIGN right does not work, need to have text center for MeaseuredText to work properly
            p.SetStyle(Paint.Style.Fill);

            string strlength;
            if(this._unitype == UnitType.Imperial)
            { 

                // Imperial lengths are shown rounded to whole numbers, and other units to 2 decimals.
                strlength = length.RoundTo (0);
            }
            else
            { 
                strlength = length.RoundTo(2);
            }
           

            // pts2 spans the dimension line, while pts3 runs from its right end outward by the
            // text width plus one text height; the text is laid on one of the two.
            float[] pts2 = new float[] { dimpts[3].X, dimpts[3].Y, dimpts[9].X, dimpts[9].Y }; // to hold left arrow head coordinates
            float txtwidth = p.MeasureText(strlength);
            dimpts[12] = new PointF(dimpts[9].X+txtwidth, dimpts[9].Y);

            float[] pts3 = new float[] { dimpts[9].X,dimpts[9].Y, dimpts[12].X+txtht, dimpts[12].Y }; // to hold right arrow head coordinates

            // Rotation comes before translation so the symbol turns about its own start point;
            // rotating after the shift would swing it around the canvas origin.
            Matrix mrotm = new Matrix();
            mrotm.SetRotate(dtheta);
            mrotm.MapPoints(dimplotm);
            mrotm.MapPoints(pts2);
            mrotm.MapPoints(pts3);
            // This translate will rescue the beam drowning outside the view of canvas
            mrotm.Reset();
            mrotm.SetTranslate(dx, dy);
            mrotm.MapPoints(dimplotm);
            mrotm.MapPoints(pts2);
            mrotm.MapPoints(pts3);


            Path dimpath = new Path();
            // The negative offset moves the text about 0.42 text heights to one side of its path
            // so it clears the line.
            float dimbaseline = -((float)0.41666666 * txtht);
            /// rules for drawing the dimension text path
            /// the text is either written herizontal or 180 degree rotated
            /// the path is being created considering the
            /// rotation sense anti-clockewise - left to right
            /// rotation sense clockwise- right to left

            if (dtheta > 89 && dtheta < 269) // rotation clockwise i.e. 
            {
                // When the scaled dimension is longer than the text, the text goes on the
                // dimension line; otherwise it goes on the pts3 leader past the right end, which
                // is drawn too.
                if (dimlength > txtwidth)
                {

                    // Example: dtheta=180 starts the path at the far end so the text reads
                    // upright; dtheta=270 lies outside 89–269 and runs forward like 0.
                    dimpath.MoveTo(pts2[2], pts2[3]);
                    dimpath.LineTo(pts2[0], pts2[1]);
                }
                else
                {
                    dimpath.MoveTo(pts3[2], pts3[3]);
                    dimpath.LineTo(pts3[0], pts3[1]);
                    canvas.DrawLines(pts3, mpaint); // so that it does not overlap with the dimension text
                }

            }
            else // rotation anti-clockwise
            {
                if (dimlength > txtwidth)
                {
                    dimpath.MoveTo(pts2[0], pts2[1]);
                    dimpath.LineTo(pts2[2], pts2[3]);

                }
                else
                {
                    dimpath.MoveTo(pts3[0], pts3[1]);
                    dimpath.LineTo(pts3[2], pts3[3]);
                    canvas.DrawLines(pts3, mpaint); // so that it does not overlap with the dimension text
                }
            }

            canvas.DrawLines(dimplotm, mpaint);
            canvas.DrawTextOnPath(strlength, dimpath, 0, dimbaseline, p);
                
           
        }

        /// <summary>
        /// Same outline drawing as drawBitmapPed but with the plate size, centred on the same
        /// point, so a smaller plate appears inside the pedestal.
        /// </summary>
        public void drawBitmapBaseplate()
        {
            float[] ptsplotm = { mPts_bp[0].X, mPts_bp[0].Y, 
                                mPts_bp[1].X, mPts_bp[1].Y, 
                                mPts_bp[1].X, mPts_bp[1].Y, 
                                mPts_bp[2].X, mPts_bp[2].Y, 

                                mPts_bp[2].X, mPts_bp[2].Y, 
                                mPts_bp[3].X, mPts_bp[3].Y,                               
                                   
                                mPts_bp[3].X, mPts_bp[3].Y, 
                                mPts_bp[0].X, mPts_bp[0].Y }; // outline of the base plate

            Matrix mat = new Matrix();

            mat.SetTranslate(mx0 - (mfBi / 2), my0 - (mfNi / 2));
            mat.MapPoints(ptsplotm);
            canvas.DrawLines(ptsplotm, mpaint);

        }

    }
}
