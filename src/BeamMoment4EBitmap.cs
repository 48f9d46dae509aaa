/*
 * Renders a scaled sketch of an I-shaped section inside a rectangular plate, with two rows of two
 * holes and four labelled dimensions, onto a bitmap it is given. The constructor converts every
 * length to pixels with one scale factor and builds the plate corners and a 16-point section
 * outline relative to their own top-left corners. GetBitmap creates the canvas and paint that
 * DrawEndPlate, drawWshape, drawWHoles and drawDim all use, then calls them, so those methods rely
 * on it having run. Each drawing method positions its local points with its own Matrix before
 * drawing.
 */
using System;
using Android.Graphics;

namespace steeldesign
{
    class BeamMoment4EBitmap
    {
        protected Canvas canvas;
        protected Bitmap mbitmap_final;
        protected MyDouble mBi, mNi, msg, msp;
        /// <summary>
        /// Pixel lengths: each is the matching input length times mscale_geom.
        /// </summary>
        protected float fbf, fBi, fNi, fpfo, fpfi, fsg, fsp, fpext, fdh, fd, ftf, ftw, frr;
        protected int mbitmapWidth, mbitmapHeight;
        protected double mscale_geom; // scaling factor
        protected float mx0, my0;
        protected float mtxtht;
        /// <summary>
        /// fPts_ep holds the plate corners and fpt the section outline, both relative to their own
        /// top-left corner.
        /// </summary>
        protected PointF[] fPts_ep, fpt;
        protected Paint mpaint;
        private UnitType _unitType;

        public BeamMoment4EBitmap(UnitType ut, Bitmap bitmap, int txtht, Beam beam, MyDouble pext,
                                  MyDouble sg, MyDouble sp, MyDouble pfo, MyDouble pfi, MyDouble dh, MyDouble Bi, MyDouble Ni)
        {
            _unitType = ut;

            mbitmap_final = bitmap;
            mbitmapWidth = bitmap.Width;
            // The drawing area is treated as square and sized from the bitmap width only, so the
            // center my0 is half the width.
            mbitmapHeight = mbitmapWidth;

            mBi = Bi;
            mNi = Ni;
            msg = sg;
            msp = sp;

            // Fits the section depth plus pext into 62.5% of the width; e.g. an 800-pixel bitmap
            // and d + pext = 500 give 1.0 pixel per unit.
            mscale_geom = mbitmapWidth * 0.625 / (beam.d.v + pext.v); // scale in x-direction
            mtxtht = txtht;

            fpext = (float)(pext.v * mscale_geom);
            fBi = (float)(mBi.v * mscale_geom);
            fNi = (float)(mNi.v * mscale_geom);
            fsg = (float)(sg.v * mscale_geom);
            fsp = (float)(msp.v * mscale_geom);

            mx0 = mbitmapWidth / 2f;
            my0 = mbitmapHeight / 2f;

            fPts_ep = new PointF[4];
            fPts_ep[0] = new PointF(0, 0);
            fPts_ep[1] = new PointF(fBi, 0);
            fPts_ep[2] = new PointF(fBi, fNi);
            fPts_ep[3] = new PointF(0, fNi);

            fd = (float)(beam.d.v * mscale_geom);
            fbf = (float)(beam.bf.v * mscale_geom);
            ftf = (float)(beam.tf.v * mscale_geom);
            ftw = (float)(beam.tw.v * mscale_geom);
            frr = (float)(beam.rr.v * mscale_geom);

            // The outline runs clockwise from the top-left of the top flange; the pairs 3–4, 5–6,
            // 11–12 and 13–14 are frr apart in both x and y and are joined by arcs, not lines.
            fpt = new PointF[16];
            fpt[0] = new PointF(0f, 0f);
            fpt[1] = new PointF(fpt[0].X + fbf, fpt[0].Y);
            fpt[2] = new PointF(fpt[1].X, fpt[1].Y + ftf);
            fpt[3] = new PointF(fbf / 2f + ftw / 2f + frr, fpt[2].Y);
            fpt[4] = new PointF(fpt[3].X - frr, fpt[3].Y + frr);
            fpt[5] = new PointF(fpt[4].X, fpt[1].Y + fd - ftf - frr);
            fpt[6] = new PointF(fpt[5].X + frr, fpt[5].Y + frr);
            fpt[7] = new PointF(fpt[1].X, fpt[6].Y);
            fpt[8] = new PointF(fpt[7].X, fpt[7].Y + ftf);
            fpt[9] = new PointF(fpt[0].X, fpt[8].Y);
            fpt[10] = new PointF(fpt[0].X, fpt[6].Y);
            fpt[11] = new PointF(fpt[0].X + fbf / 2f - (ftw / 2f + frr), fpt[10].Y);
            fpt[12] = new PointF(fpt[11].X + frr, fpt[5].Y);
            fpt[13] = new PointF(fpt[12].X, fpt[4].Y);
            fpt[14] = new PointF(fpt[11].X, fpt[2].Y);
            fpt[15] = new PointF(fpt[0].X, fpt[2].Y);

            fpfo = (float)(pfo.v * mscale_geom);
            fpfi = (float)(pfi.v * mscale_geom);
            fsg = (float)(sg.v * mscale_geom);
            fdh = (float)(dh.v * mscale_geom);
        }

        public void DrawEndPlate()
        {
            float[] end_plate = new float[16]{
                fPts_ep[0].X,fPts_ep[0].Y, fPts_ep[1].X,fPts_ep[1].Y,
                fPts_ep[1].X,fPts_ep[1].Y, fPts_ep[2].X,fPts_ep[2].Y,
                fPts_ep[2].X,fPts_ep[2].Y, fPts_ep[3].X,fPts_ep[3].Y,
                fPts_ep[3].X,fPts_ep[3].Y, fPts_ep[0].X,fPts_ep[0].Y
            };

            Matrix mmatrix = new Matrix();
            // Shifts the plate so its center lands on the bitmap center.
            mmatrix.SetTranslate(mx0 - fBi / 2, my0 - fNi / 2);
            mmatrix.MapPoints(end_plate);

            canvas.DrawLines(end_plate, mpaint);
        }

        public void drawWshape()
        {
            // Twelve segments (48 floats), since DrawLines reads each four values as a separate
            // line; the four corner pairs are left open for the arcs.
            float[] mpoints = new float[48]{
                fpt[0].X,fpt[0].Y,fpt[1].X,fpt[1].Y,
                fpt[1].X,fpt[1].Y,fpt[2].X,fpt[2].Y,
                fpt[2].X,fpt[2].Y,fpt[3].X,fpt[3].Y,
                fpt[4].X,fpt[4].Y,fpt[5].X,fpt[5].Y,
                fpt[6].X,fpt[6].Y,fpt[7].X,fpt[7].Y,
                fpt[7].X,fpt[7].Y,fpt[8].X,fpt[8].Y,
                fpt[8].X,fpt[8].Y,fpt[9].X,fpt[9].Y,
                fpt[9].X,fpt[9].Y,fpt[10].X,fpt[10].Y,
                fpt[10].X,fpt[10].Y,fpt[11].X,fpt[11].Y,
                fpt[12].X,fpt[12].Y,fpt[13].X,fpt[13].Y,
                fpt[14].X,fpt[14].Y,fpt[15].X,fpt[15].Y,
                fpt[15].X,fpt[15].Y, fpt[0].X,fpt[0].Y
            };

            Matrix mmatrix = new Matrix();
            // Centers the section horizontally and places it half of pext lower than a vertically
            // centered position.
            mmatrix.SetTranslate(mx0 - fbf / 2, my0 - fd / 2 + fpext / 2);
            mmatrix.MapPoints(mpoints);



            canvas.DrawLines(mpoints, mpaint);

            RectF[] rrectf = new RectF[4];
            // Each rectangle is a 2·frr square around one corner circle, so its 90° arc joins the
            // two outline points; e.g. rrectf[0] is centered at (fpt[14].X, fpt[2].Y + frr) and
            // sweeps from 270° (top) to 0°, ending at fpt[13].
            rrectf[0] = new RectF(fpt[14].X - frr, fpt[14].Y, fpt[13].X, fpt[13].Y + frr);
            rrectf[1] = new RectF(fpt[4].X, fpt[3].Y, fpt[3].X + frr, fpt[4].Y + frr);
            rrectf[2] = new RectF(fpt[5].X, fpt[5].Y - frr, fpt[6].X + frr, fpt[6].Y);
            rrectf[3] = new RectF(fpt[11].X - frr, fpt[12].Y - frr, fpt[12].X, fpt[11].Y);

            float[] startangle = new float[4] { 270.0f, 180.0f, 90.0f, 0.0f };
            float sweeptangle = 90.0f;

            for (int i = 0; i < rrectf.Length; i = i + 1)
            {
                // MapRect moves each rectangle in place by the same translation used for the
                // outline.
                mmatrix.MapRect(rrectf[i]);
                canvas.DrawArc(rrectf[i], startangle[i], sweeptangle, false, mpaint);
            }

        }

        private void drawWHoles()
        {
            float x1, y1, x2, y2;
            x1 = 0;
            y1 = 0;
            x2 = x1 + fsg;
            y2 = y1;

            float[] holes = new float[4] { x1, y1, x2, y2 };
            Matrix mmatrix = new Matrix();
            // The first row sits fpfo above the section's top edge, which drawWshape put at my0 −
            // fd/2 + fpext/2.
            mmatrix.SetTranslate(mx0 - fsg / 2, my0 + (fpext / 2 - fd / 2 - fpfo));
            mmatrix.MapPoints(holes);

            canvas.DrawCircle(holes[0], holes[1], fdh / 2, mpaint);
            canvas.DrawCircle(holes[2], holes[3], fdh / 2, mpaint);

            // MapPoints rewrote holes in place, so this shift is relative to the first row and
            // puts the second row ftf + fpfi below the section's top edge.
            mmatrix.SetTranslate(0, fpfo + fpfi + ftf);
            mmatrix.MapPoints(holes);
            canvas.DrawCircle(holes[0], holes[1], fdh / 2, mpaint);
            canvas.DrawCircle(holes[2], holes[3], fdh / 2, mpaint);
        }

        /// <summary>
        /// lenght = length of dimension line
        /// extL1  =  length of extension line 1
        /// dx and dy  =  translation from the center of bitmap
        /// dtheta = rotating angle from the original direction 
        /// </summary>
        public void drawDim(MyDouble length, float extL1, float dx, float dy, float dtheta, float scale_dimoverall)
        {
            // Geometry is built along +x with the dimension line at y = extL1; arrow and gap sizes
            // follow the text size, e.g. txtsize 30 gives a = 15, b = 12, c ≈ 6.7 and d = 30.
            float mDimL = (float)(length.v * mscale_geom);
            float txtsize = scale_dimoverall * mtxtht;
            float a = txtsize / 2;
            float b = txtsize / 2.5f;
            float c = txtsize / 4.5f;
            float d = txtsize * 1.0f;

            PointF[] dimpoints = new PointF[13];
            dimpoints[0] = new PointF(0, 0);
            dimpoints[1] = new PointF(mDimL, 0);
            // Extension lines start a gap c off the origin and run a past the dimension line.
            dimpoints[2] = new PointF(0, c);
            dimpoints[3] = new PointF(0, extL1);
            dimpoints[4] = new PointF(0, dimpoints[3].Y + a);
            dimpoints[5] = new PointF(d, dimpoints[3].Y - b / 2);
            dimpoints[6] = new PointF(d, dimpoints[5].Y + b);
            dimpoints[7] = new PointF(dimpoints[1].X - d, dimpoints[5].Y);
            dimpoints[8] = new PointF(dimpoints[7].X, dimpoints[6].Y);
            dimpoints[9] = new PointF(dimpoints[1].X, dimpoints[3].Y);
            dimpoints[10] = new PointF(dimpoints[1].X, dimpoints[4].Y);
            dimpoints[11] = new PointF(dimpoints[1].X, dimpoints[2].Y);

            // Seven segments: two extension lines, the dimension line and two strokes per
            // arrowhead, each d long and b wide.
            float[] mpoints = new float[28]{
                dimpoints[2].X,dimpoints[2].Y, dimpoints[4].X,dimpoints[4].Y,
                dimpoints[10].X,dimpoints[10].Y,  dimpoints[11].X,dimpoints[11].Y,
                dimpoints[3].X,dimpoints[3].Y, dimpoints[9].X,dimpoints[9].Y,
                dimpoints[3].X,dimpoints[3].Y, dimpoints[5].X,dimpoints[5].Y,
                dimpoints[3].X,dimpoints[3].Y, dimpoints[6].X,dimpoints[6].Y,
                dimpoints[7].X,dimpoints[7].Y, dimpoints[9].X,dimpoints[9].Y,
                dimpoints[8].X,dimpoints[8].Y, dimpoints[9].X,dimpoints[9].Y 
            };

            // A copy of mpaint, so the fill style and text settings leave the stroke paint for
            // lines unchanged.
            Paint paint_text = new Paint(mpaint);
            paint_text.TextSize = txtsize;
            paint_text.TextAlign = Paint.Align.Center;
            paint_text.SetStyle(Paint.Style.Fill);

            String txt;
            if (_unitType == UnitType.SI)
            {
                // SI labels are whole numbers; other unit types keep two decimals.
                txt = length.RoundTo(0);
            }
            else
            {
                txt = length.RoundTo(2);
            }

            float[] textpoints = new float[4] { dimpoints[3].X, dimpoints[3].Y, dimpoints[9].X, dimpoints[9].Y };
            float textwidth = paint_text.MeasureText(txt);
            dimpoints[12] = new PointF(dimpoints[9].X + textwidth, dimpoints[9].Y);
            // Fallback label path that starts at the line's far end and runs textwidth + d beyond
            // it, for lines too short to hold the text.
            float[] underline = new float[4] { dimpoints[9].X, dimpoints[9].Y, dimpoints[12].X + d, dimpoints[12].Y };


            // Adjust all points with rotating angle dtheta
            Matrix m = new Matrix();
            // Rotation about the local origin comes before the translation, so (dx, dy) is where
            // the start of the dimension ends up.
            m.SetRotate(dtheta);
            m.MapPoints(mpoints);
            m.MapPoints(textpoints);
            m.MapPoints(underline);

            // Adjust all points with translation dx and dy
            m.Reset();
            m.SetTranslate(dx, dy);
            m.MapPoints(mpoints);
            m.MapPoints(textpoints);
            m.MapPoints(underline);

            Path path = new Path();
            // Moves the text 5/12 of its size off the path so the label does not overlap the line.
            float hoffset = -0.41666666f * txtsize;

            // if theta is larger than 90 and less than 270, flip the text upside down
            if (dtheta > 89 && dtheta < 269)
            {
                // The width check uses the rounded label that is drawn.
                if (mDimL > textwidth)
                {
                    // The path runs from the far end back to the start, so text on lines rotated
                    // about 90° to 270° does not read upside down.
                    path.MoveTo(textpoints[2], textpoints[3]);
                    path.LineTo(textpoints[0], textpoints[1]);
                }
                else
                {
                    path.MoveTo(underline[2], underline[3]);
                    path.LineTo(underline[0], underline[1]);
                    canvas.DrawLines(underline, mpaint);
                }
            }
            else
            {
                if (mDimL > textwidth)
                {
                    path.MoveTo(textpoints[0], textpoints[1]);
                    path.LineTo(textpoints[2], textpoints[3]);
                }
                else
                {
                    path.MoveTo(underline[0], underline[1]);
                    path.LineTo(underline[2], underline[3]);
                    canvas.DrawLines(underline, mpaint);
                }
            }

            canvas.DrawLines(mpoints, mpaint);

            // With TextAlign.Center the label is centered along the path's length.
            canvas.DrawTextOnPath(txt, path, 0, hoffset, paint_text);
        }

        public virtual Bitmap GetBitmap()
        {
            float mscale_dimoverall = 1.0f;

            canvas = new Canvas(mbitmap_final);
            mpaint = new Paint();
            mpaint.AntiAlias = true;
            // Clears the bitmap to opaque white before drawing in black strokes.
            canvas.DrawARGB(255, 255, 255, 255);
            mpaint.Color = Color.Black;
            mpaint.SetStyle(Paint.Style.Stroke);

            DrawEndPlate();
            drawWshape();
            drawWHoles();

            //*******  Dimensions ***********
            float extenstion2Line = 0.666666667f;
            float extensionLine;

            //-----  dim along BiWi -----
            extensionLine = (mbitmapHeight - fNi) / 2 * extenstion2Line;
            // The extension takes two thirds of the margin between plate and bitmap edge (e.g.
            // (800 − 400)/2 × 2/3 ≈ 133 px); a 180° rotation from the plate's top-right corner
            // runs the line leftward along the top edge with extension lines pointing up.
            drawDim(mBi, extensionLine, mx0 + fBi / 2, my0 - fNi / 2, 180, mscale_dimoverall);

            //-----  dim along NiWi -----
            extensionLine = (mbitmapWidth - fBi) / 2 * extenstion2Line;
            // A 270° rotation from the bottom-right corner runs the line up the right edge with
            // extension lines pointing right.
            drawDim(mNi, extensionLine, mx0 + fBi / 2, my0 + fNi / 2, 270, mscale_dimoverall);

            //-----  dim along sg -----
            extensionLine = fpfi + ftf;
            float theta = 0;
            float dx = mx0 - fsg / 2;
            float dy = my0 - fNi / 2 + fpext + ftf + fpfi;
            // Unrotated, the line starts at the left hole column and spans sg to the right, with
            // extension lines ftf + fpfi long downward.
            drawDim(msg, extensionLine, dx, dy, theta, mscale_dimoverall);

            //-----  dim along sp -----
            extensionLine = (fBi - fsg) / 2 + mtxtht;
            theta = 90;
            // At 90° the line runs downward from the left hole column, and the extension lines
            // point left by (fBi − fsg)/2 + mtxtht, which puts the dimension line one text height
            // outside the plate's left edge.
            drawDim(msp, extensionLine, mx0 - fsg / 2, my0 - fNi / 2 + fpext - fpfo, theta, mscale_dimoverall);

            return mbitmap_final;
        }
    }
}
