/*
 * Draws a plan sketch of a base plate with a wide-flange column and two holes. The constructor
 * scales the section sizes, gauge and hole diameter by mscale_geom and builds a sixteen-point
 * outline of the shape with its top-left corner at the origin. getBaseplateBitmap creates the
 * canvas and paint, draws pedestal, plate, shape and holes centred on mx0, my0, then adds
 * dimension lines. drawWshape and drawWHoles use that canvas and paint, so they work only after
 * getBaseplateBitmap has set them.
 */
using Android.Graphics;

namespace steeldesign
{
	class W2boltBaseplateBitmap : BasePlateBitmap
	{	
		public MyDouble msg;
		/// <summary>
		/// Sizes in drawing units for gauge, hole diameter, depth, flange width, flange thickness,
		/// web thickness and fillet radius.
		/// </summary>
		public float mfsg, mfdh, mfd, mfbf, mftf, mftw, mfrr;

		public PointF[] mpt;

		public W2boltBaseplateBitmap(UnitType ut,
		                             Bitmap bitmap, int txtht,
		                             MyDouble Bp, MyDouble Np, 
									 MyDouble Bi, MyDouble Ni,
									 MyDouble sg, 
									 MyDouble dh, MyDouble d, MyDouble bf, MyDouble tf, MyDouble tw, MyDouble rr)
			:base(ut, bitmap, txtht, Bp, Np, Bi, Ni)
		{
			// The unscaled gauge is kept for the value written on its dimension line.
			msg = sg;
			mfsg = (float)(sg.v * mscale_geom);

			mfdh = (float)(dh.v * mscale_geom);
			mfd  = (float)(d.v * mscale_geom);
			mfbf = (float)(bf.v * mscale_geom);
			mftf = (float)(tf.v * mscale_geom);
			mftw = (float)(tw.v * mscale_geom);
			mfrr = (float)(rr.v * mscale_geom);

			// Outline traced clockwise from the top-left flange corner; with bf 100, tf 10, tw 6,
			// rr 8 and d 200, points 3 to 6 are (61,10), (53,18), (53,182), (61,190), and points
			// 11 to 14 are (39,190), (47,182), (47,18), (39,10), so the web spans x 47 to 53.
			mpt = new PointF[16];
			mpt[0] = new PointF( 0f, 0f                               );
			mpt[1] = new PointF( mpt[0].X + mfbf, mpt[0].Y            );
			mpt[2] = new PointF( mpt[1].X, mpt[1].Y + mftf            );		
			mpt[3] = new PointF( mfbf/2 + mftw/2 + mfrr , mpt[2].Y    );

			mpt[4] = new PointF( mpt[3].X - mfrr, mpt[3].Y + mfrr     );
			mpt[5] = new PointF( mpt[4].X, mpt[1].Y + mfd - mftf - mfrr );
			mpt[6] = new PointF( mpt[5].X+mfrr, mpt[5].Y + mfrr       );

			mpt[7] = new PointF( mpt[1].X, mpt[6].Y                   );
			mpt[8] = new PointF( mpt[7].X, mpt[7].Y + mftf            );
			mpt[9] = new PointF( mpt[0].X, mpt[8].Y                   );

			mpt[10]=new PointF( mpt[0].X, mpt[6].Y                    );
			mpt[11]=new PointF( mpt[0].X + mfbf/2 - (mftw/2 + mfrr) , mpt[10].Y );
			mpt[12]=new PointF( mpt[11].X + mfrr, mpt[5].Y            );

			mpt[13]=new PointF( mpt[12].X, mpt[4].Y );
			mpt[14]=new PointF( mpt[11].X, mpt[2].Y );
			mpt[15]=new PointF( mpt[0].X, mpt[2].Y  );

		}

		public void drawWshape()
		{
			// Segments 3-4, 5-6, 11-12 and 13-14 are left out because the fillet arcs below draw
			// them.
			float[] pt = {
				mpt[0].X, mpt[0].Y, mpt[1].X, mpt[1].Y,   // line 0-1
				mpt[1].X, mpt[1].Y, mpt[2].X, mpt[2].Y,   // line 1-2

				mpt[2].X, mpt[2].Y, mpt[3].X, mpt[3].Y,   // line 2-3
				mpt[4].X, mpt[4].Y, mpt[5].X, mpt[5].Y,   // line 4-5

				mpt[6].X, mpt[6].Y, mpt[7].X, mpt[7].Y,   // line 6-7
				mpt[7].X, mpt[7].Y, mpt[8].X, mpt[8].Y,   // line 7-8

				mpt[8].X, mpt[8].Y, mpt[9].X, mpt[9].Y,   // line 8-9
				mpt[9].X, mpt[9].Y, mpt[10].X, mpt[10].Y, // line 9-10
				mpt[10].X, mpt[10].Y, mpt[11].X, mpt[11].Y,// line 10-11
				mpt[12].X, mpt[12].Y, mpt[13].X, mpt[13].Y,// line 12-13
				mpt[14].X, mpt[14].Y, mpt[15].X, mpt[15].Y,// line 14-15
				mpt[15].X, mpt[15].Y, mpt[0].X, mpt[0].Y	// line 15-0						
			};

			Matrix matrix = new Matrix();
			// Shifts the origin-based outline so the section's centre lands on mx0, my0.
			matrix.SetTranslate(mx0 - mfbf/2, my0 - mfd/2);
			matrix.MapPoints(pt);
			canvas.DrawLines(pt, mpaint);

			// fillets

			RectF[] arc = new RectF[4];
			// Each rectangle bounds a circle of radius rr at a fillet; with the numbers above,
			// arc[0] spans x 31 to 47 and y 10 to 26, centred at (39,18), and its 90-degree sweep
			// from 270 joins point 14 to point 13.
			arc[0] =  new RectF(mpt[14].X-mfrr, mpt[14].Y, mpt[13].X, mpt[13].Y+mfrr);
			arc[1] =  new RectF(mpt[4].X, mpt[3].Y, mpt[3].X+mfrr, mpt[4].Y+mfrr);
			arc[2] =  new RectF(mpt[5].X, mpt[5].Y-mfrr, mpt[6].X+mfrr, mpt[6].Y);
			arc[3] =  new RectF(mpt[11].X-mfrr, mpt[12].Y-mfrr, mpt[12].X, mpt[11].Y);

			float[] st = {270, 180, 90, 0};
			float sw = 90;
			for (int k=0; k<arc.Length; k++)
			{
				// A pure translation keeps each rectangle's size, so the arcs move with the
				// outline.
				matrix.MapRect( arc[k] );
				canvas.DrawArc(arc[k], st[k], sw, false, mpaint);
			}

				
		}

		private void drawWHoles()
		{
			float X1 = 0, Y1 = 0; // coord of left hole
			float X2 = X1 + mfsg, Y2 = Y1;  // coord of right hole

			float[] pt = {X1, Y1, X2, Y2};	// center points of holes

			Matrix matrix = new Matrix();
			// Centres the hole pair on mx0 at height my0; for example sg 100 puts the centres at
			// mx0 - 50 and mx0 + 50.
			matrix.SetTranslate(mx0 - mfsg/2, my0);
			matrix.MapPoints(pt);

			canvas.DrawCircle(pt[0], pt[1], mfdh/2, mpaint);
			canvas.DrawCircle(pt[2], pt[3], mfdh/2, mpaint);
		}

		public Bitmap getBaseplateBitmap()
		{
			// A fresh bitmap on each call; the canvas and mpaint set here are used by every draw
			// method that follows.
			mbitmap_final = Bitmap.CreateBitmap(mbitmapWidth, mbitmapHeight, Bitmap.Config.Argb8888);

			canvas = new Canvas(mbitmap_final);
			mpaint = new Paint();
			mpaint.AntiAlias = true;   // anti-aliasing!!!

			// Fills the canvas opaque white before the black strokes.
			canvas.DrawARGB(255, 255, 255, 255);

			// set paint for line drawing
			mpaint.Color = Android.Graphics.Color.Black;
			mpaint.SetStyle(Paint.Style.Stroke);
			float ft0 = 1f;   // text height to baseplate dims

			// 1. draw baseplate
			drawBitmapPed();			
			// Drawing order sets layering: the shape and holes are drawn over the pedestal and
			// plate.
			drawBitmapBaseplate();
			drawWshape();

			// 3.  draw w holes
			drawWHoles();

			// dimension for Bp
			float dhdim = (mbitmapHeight-mfNp)/2 * 2/3;
			// The offset is two thirds of the margin between plate edge and bitmap edge; for
			// example a height of 600 and Np of 300 give 100.
			drawDim(mBp, dhdim, 
				mx0 - mfBp/2, my0 + mfNp/2,
				0, ft0);

			// dimension for Np
			dhdim = (mbitmapWidth - mfBp)/2 * 1/2;
			drawDim(mNp, dhdim, 
				mx0 - mfBp/2, my0 - mfNp/2,
				90, ft0);

			// dimension for Bi
			dhdim = (mbitmapHeight - mfNi)/2 * 2/3;
			drawDim(mBi, dhdim, 
				mx0 + mfBi/2, my0 - mfNi/2,
				180, ft0);

			// dimension for Ni
			dhdim = (mbitmapWidth-mfBi)/2 * 2/3;
			drawDim(mNi, dhdim, 
				mx0 + mfBi/2, my0 + mfNi/2,
				270, ft0);

			// dimension for sg
			dhdim = (mfNi - 0)/2 + mtxtht/2;
			// Starts at the right hole centre and sits half of Ni plus half the text height away.
			drawDim(msg, dhdim,
				mx0 +  mfsg/2, my0 - 0,  //P1,  base = both holes                                   
				180, ft0);  // arrow pts left         
				
			return mbitmap_final;
		}



	}
}
