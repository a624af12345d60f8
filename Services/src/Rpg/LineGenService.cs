/*
 * Builds a rough, noisy tile path between two grid points, and a ring of such paths for a circle.
 * GetBressenhamLine walks the longer axis one tile at a time, Bresenham style, and advances the
 * shorter axis when the accumulated error reaches the long length. At each step a seeded random
 * source shifts the line sideways, varies its width and pulls it back toward the ideal line before
 * the end. An optional Perlin noise curve is added across the line's length. GetBressenhamCircle
 * joins sixteen chord endpoints on an ellipse with one-tile-wide calls to GetBressenhamLine, so
 * both methods share and change one parameter object.
 */
using Domain;
using Domain.Rpg;
using System;
using System.Collections.Generic;
using System.Linq;
using Math = System.Math;

namespace Services.Rpg
{
    /// <summary>
    /// Responsible for processing generation.
    /// </summary>
    public class LineGenService : IService
    {
        /// <summary>
        /// Generate a noisy, variable width line of tiles from start to end.
        /// </summary>
        /// <param name="gs"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="lg"></param>
        /// <returns></returns>
        public IList<MyPointF> GetBressenhamLine(GameState gs, MyPoint start, MyPoint end, LineGenParameters lg = null)
        {
            // The seeded MyRandom makes the output repeatable: the same parameters and seed always
            // give the same tiles.
            if (lg == null) lg = new LineGenParameters();
            MyRandom rand = new MyRandom(lg.Seed);            
            IList<MyPointF> tiles = new List<MyPointF>();
            
            if (start == null || end == null) return tiles;

            // Gives a value in (-MaxWidthPosDrift, MaxWidthPosDrift]. Its size is later used as
            // the chance, at each step, of moving the band one tile; values of 1 or more make that
            // move happen at every step.
            double slope = lg.MaxWidthPosDrift * (1-2 * rand.NextDouble());
            
            int dx = end.X - start.X,
                dy = end.Y - start.Y;
                
            int y_pos = 0;
            int width = lg.WidthSize;
            bool xLong = false;
            
            //gross, there's gotta be a better way
            
            int shortLen = 0,
            longLen = 0,
            yLongInc = 0,
            yShortInc = 0,
            longStart =0,
            longEnd = 0,
            shortStart = 0,
            shortEnd = 0;
            
            // Picks the axis with the larger distance as the one to step along; on a tie x is
            // used. For dx=-10 and dy=4, x is long, longLen=10, shortLen=4, the long step is -1
            // and the short step is +1.
            if(Math.Abs(dx) >= Math.Abs(dy))
            {
                xLong = true;
                shortLen = Math.Abs(dy);
            longLen = Math.Abs(dx);
            yLongInc = Math.Sign(dx);
            yShortInc = Math.Sign(dy);
            longStart = start.X;
            shortStart = start.Y;
            longEnd = end.X;
            shortEnd = end.Y;
            }
            else
            {
                xLong = false;
                shortLen = Math.Abs(dx);
            longLen = Math.Abs(dy);
            yLongInc = Math.Sign(dy);
            yShortInc = Math.Sign(dx);
            longStart = start.Y;
            shortStart = start.X;
            longEnd = end.Y;
            shortEnd = end.X;
            }

            // Holds one sideways offset per step of the long axis, indexed by the step counter n.
            // It stays all zero when noise is off.
            int[] y_drifts = new int[longLen+1];

            
            //enables different line path characters.
            if(lg.LinePathNoiseScale > 0)
            {
                
                // Clamps the caller's parameter object in place, so the caller keeps the clamped
                // value.
                if(lg.LinePathNoiseScale > 1f) lg.LinePathNoiseScale = 1f;
                // The noise scale grows with the line's length, so long and short lines get a
                // similar number of bumps.
                float scale = MathUtils.FloatRange(0.02f,0.025f,rand) * (float)longLen; //cant get tighter than this
                
                //sometimes we take it even further
                if(rand.NextDouble() < 0.2)
                {
                    scale *= MathUtils.FloatRange(0.8f,1.2f,rand);
                }
                
                //the higher this is the smoother around the mean
                
                float persistance = MathUtils.FloatRange(0.5f,0.6f,rand);
                int octaves = 2;
                float lacunarity = MathUtils.FloatRange(0.2f,0.3f,rand);
                
                // Gets the noise generator from the game state's factory. gs must be non-null once
                // noise is enabled.
                NoiseService nService = gs.fact.GetInstance<NoiseService>();
                
                //x is start y is end, x,y here is in the noise map, instead of any real world line positions
                
                //get a noise map in the size of the longer length of the two
                float[,] values = nService.Perlin(
                    gs,
                    lacunarity,
                    scale,
                    persistance,
                    octaves,
                    rand.Next(),
                    longLen+1,
                    longLen+1,
                    0,0,0);
                // Length counts every cell of the 2D map, so this only checks that the map is not
                // empty. Only its diagonal values[i,i] is read below, as a 1D noise track.
                if(values != null && values.Length > longLen)
                {
                    for(int i=0;i <longLen+1;i++)
                    {
                        // Turns the noise into a tile offset. For longLen=10, scale 1 and a noise
                        // value of 0.4, this gives 4.
                        values[i,i] *= lg.LinePathNoiseScale * longLen; //how much even noise do we wan, this an int after all
                        // A tent shape: 0 at both ends and 0.5 in the middle. In the example, at
                        // i=5 the offset becomes 4*0.5=2; at i=0 and i=longLen it is 0.
                        float standardCurve = Math.Min(1f*i/longLen,1f*(longLen-i)/longLen); //curvify the line relative to the longest axes of the line tiles
                        
                        //this guarantees no movement at the start and end points
                        values[i,i] *= standardCurve;
                        
                        // The cast truncates toward zero, so offsets smaller than one tile vanish.
                        int yDrift = (int)values[i,i];
                        
                        //local track us compared to the last one, so no jumps
                        if(i > 0)
                        {
                            // Each offset may differ from the previous one by at most one tile, so
                            // the drifted band has no gaps.
                            y_drifts[i] = MathUtils.Clamp(y_drifts[i-1]-1,yDrift,y_drifts[i-1]+1);
                        }
                        else
                        {
                            y_drifts[i] = yDrift;
                        }
                        // Limits the offset to the distance from the start, so at step 3 it lies
                        // within -3..3.
                        y_drifts[i] = MathUtils.Clamp(-i,y_drifts[i],i); //clamp the ends back down
                        y_drifts[i] = MathUtils.Clamp(-(longLen-i+1),y_drifts[i],longLen-i+1); //clamp the front down.                        
                        
                    }
                }

            }
                        
            // delta is the Bresenham error term. y_pos follows the exact line, while centerPos is
            // the band's centre, which random shifts move away from it.
            int delta = 0;
            y_pos = shortStart;
            int nextStart = 0;
            int nextEnd = 0;
            // The previous step's band edges start at the start point, so the first step's overlap
            // clamp is based on it.
            int lastStart = shortStart;
            int lastEnd = shortStart;
            int centerPos = shortStart;
            int n = 0;
            
            
            //go from long start to long end, to see the full length of the line.
            for(int x_pos = longStart; x_pos != longEnd; x_pos += yLongInc,n++)
            {
                
                
                //generate such that the lines near the edges on the long side dont have position shifts
                bool posIsInner = Math.Abs(x_pos - longStart) >= lg.InitialNoPosShiftLength;
                
                //table space - one pixel for routing the whole width of a column. 
                delta += shortLen;
                // nextStart begins at the centre before this step's Bresenham move and nextEnd at
                // the centre after it, so a diagonal move leaves the band covering both rows.
                nextStart = centerPos;
                // With longLen=10 and shortLen=4, delta goes 4, 8, then 12, which is at least 10:
                // the short axis moves one tile and delta drops to 2.
                if (delta >= longLen) {
                    delta -= longLen; //shift back to reduce the long length suppression of delta
                    y_pos = y_pos + yShortInc; //this is where the line moves towards the short axis target by a pixel
                    centerPos = centerPos + yShortInc; //put a vertical in a spot for the width to be based upon.
                }                  

                //get the width edges based on the height center
                nextEnd = centerPos;
                
                //move the width anchor randomly, add this to the end
                if (lg.WidthPosShiftChance >= rand.NextDouble() && posIsInner)
                {
                    // The shift is 0 to WidthPosShiftSize tiles, in either direction with equal
                    // chance. It is skipped within InitialNoPosShiftLength of the start.
                    int posShift = rand.Next(0,lg.WidthPosShiftSize+1);
                    if(rand.NextDouble() >= 0.5)
                    {
                        posShift = -posShift;
                    }
                    
                    //shift the position
                    nextStart += posShift;
                    nextEnd += posShift;
                    centerPos =  centerPos + posShift;       
                }
                
                //draw lines diagonally when we can - should work out for the x or y slope
                if(slope < 0 && rand.NextDouble() < -slope)
                {
                    // Applies the slope chosen once per line, so the band tends to creep toward
                    // one side for the whole line.
                    nextStart--;
                    nextEnd--;
                    centerPos =  centerPos - 1;       
                }
                else if(slope > 0 && rand.NextDouble() < slope)
                {
                    nextStart++;
                    nextEnd++;
                    centerPos =  centerPos + 1;       
                }  
                
                int test = 0;
                
                //get a shift that will approach 0
                //this helps join with the next part of a line
                //think of negative and positive momentum
                int delta2 = (centerPos - y_pos);
                // The default is 0.02, which is used only when longLen is 0; otherwise the factor
                // is 0.1/longLen.
                float shiftFactor = 0.02f;
                if(longLen > 0)
                {
                    shiftFactor = 0.1f/longLen;
                }
                
                // diff is how far the band's centre has strayed from the exact line, measured
                // before this step's small pull-back.
                int diff = Math.Abs(delta2);
                int dir = Math.Sign(delta2);
                
                
                // The pull back toward the exact line is more likely the farther the band has
                // strayed. With longLen=20 and diff=4 the chance is 0.02.
                if(rand.NextDouble() < shiftFactor * diff)
                {
                    test = -dir;
                }
                
                centerPos += test;
                nextStart += test;
                nextEnd = nextEnd + test;
                
                //look ahead to next end and start, to see if we are far off enough to warrant another push
                float wilder = 0.3f;
                // trend_length is the number of steps left before the end.
                int trend_length = Math.Abs(n - longLen);
                // diff2 is 30% of the steps left, rounded down. With longLen=20 and n=15 it is
                // (int)1.5=1.
                int diff2 = (int)(wilder * Math.Abs(n-longLen));
                
                //short bursts that correct
                if((diff > diff2 && rand.NextDouble() < wilder) || diff > trend_length)
                {
                    // In the example, diff=3 gives error=2, so the centre jumps back two tiles.
                    // When diff is larger than the steps left the jump always happens, so the line
                    // can still reach its end.
                    int error = (diff - diff2);
                    if(error > 2) error = 2;
                    centerPos += -dir * error;
                    nextStart += -dir * error;
                    nextEnd = nextEnd + -dir * error;
                }
                
                

                //get the width size, and expand it from the middle. add this to the end. 
                if(lg.WidthSizeChangeChance >= rand.NextDouble())
                {
                    // Width changes by a random amount within ±WidthSizeChangeAmount (at least ±1)
                    // and stays within MinWidthSize..MaxWidthSize.
                    int maxWid = Math.Max(1,lg.WidthSizeChangeAmount);
                    int wid = rand.Next(-maxWid,maxWid+1);
                    width = MathUtils.Clamp(lg.MinWidthSize,width+wid,lg.MaxWidthSize);
                }
                
                // Pulls the width back toward WidthSize; the chance grows by 10% for each tile of
                // difference.
                if(width > lg.WidthSize && rand.NextDouble() < 0.1*(width-lg.WidthSize)) width--;
                if(width < lg.WidthSize && rand.NextDouble() < 0.1*(lg.WidthSize-width)) width++;
                if(width > 1)
                {
                    //this of course can slow you down
                    nextEnd += width/2;
                    // Spreads the width around the centre. For width 3 each edge moves out by one,
                    // and the odd leftover tile goes to a random side.
                    nextStart -= width/2;
                    
                    //if width is odd we should do another random push, one way or the other
                    if(width %2 != 0)
                    {
                        if(rand.NextDouble() < 0.5)
                        {
                            nextEnd++;
                        }
                        else
                        {
                            nextStart--;
                        }
                    }
                }

                //clamp them, always need atleast one in the middle, disallow overlap
                if(nextEnd < lastStart+1) nextEnd = lastStart+1;
                // Makes this step's span reach past the previous step's edges, so consecutive
                // columns touch and the path stays connected.
                if(nextStart > lastEnd-1) nextStart = lastEnd-1;

                //go from from start to end and add it
                for(int iwid = nextStart; iwid <= nextEnd;iwid++)
                {
                    MyPointF p = null;
                    if(xLong) 
                    {
                        // Adds the step's noise offset to the short-axis coordinate and puts the
                        // axes back in x,y order.
                        p = new MyPointF(x_pos,iwid + y_drifts[n],0);
                        
                    }
                    else
                    {
                        p = new MyPointF(iwid + y_drifts[n],x_pos,0);
                    }
                    
                    //give it a different z index value if its a mid, edge, or everything else
                    if(iwid == (nextStart + nextEnd)/2)
                    {
                        p.Z = 1;
                    }
                    else if(iwid == nextStart || iwid == nextEnd)
                    {
                        p.Z = -1;
                    }
                    tiles.Add(p);
                }
                
                //track last for clamping and distinguishing odd widths
                lastStart = nextStart;
                lastEnd = nextEnd;
            }
            
            
            
            // The loop stops before reaching longEnd, so the end column is never emitted, and
            // start equal to end gives an empty list.
            return tiles;
        }
        /// <summary>
        /// Generate a simple circle from the center point, ignoring z coords. This creates a 'rasterized' circle
        /// instead of 'vectorized - if you have that problem'
        /// </summary>
        /// <param name="gs"></param>
        /// <param name="center"></param>
        /// <param name="pars"></param>
        /// <returns></returns>
        public List<MyPointF> GetBressenhamCircle(GameState gs, MyPoint center, LineGenParameters pars)
        {
            
            // Returns an empty list when center or pars is null.
            List<MyPointF> circle = new List<MyPointF>();
            
            if(center == null || pars == null)
            {
                return circle;
            }
            
            // Sixteen chords make the outline. XRadius and YRadius can differ, which gives an
            // ellipse.
            int INCREMENTS = 16; //tile boundary arc steps, these would be lines without the bressenham line call, we pass a gen parm to it
            
            MyRandom rand = new MyRandom(pars.Seed);
            
            //set these to 1 so we always get true circle
            pars.MaxWidthSize = 1;
            pars.MinWidthSize = 1;
            pars.WidthSize = 1;
            
            //use a modified bressenham to get lines from each point to the next, to make our 
            //circle outline.
            for(int i=0;i<INCREMENTS;i++)
            {
                
                
                // The chord endpoints lie at angles i/16 and (i+1)/16 of a full turn. The int
                // casts truncate toward zero.
                double p1x = center.X + pars.XRadius * Math.Cos(1f * i/INCREMENTS * Math.PI * 2);
                double p1y = center.Y + pars.YRadius * Math.Sin(1f * i/INCREMENTS * Math.PI * 2);
                                
                double p2x = center.X + pars.XRadius * Math.Cos(1f * (i+1)/INCREMENTS * Math.PI * 2);
                double p2y = center.Y + pars.YRadius * Math.Sin(1f * (i+1)/INCREMENTS * Math.PI * 2);

                MyPoint p1 = new MyPoint((int)p1x,(int)p1y);
                MyPoint p2 = new MyPoint((int)p2x,(int)p2y);
                
                //the unit radius
                pars.Seed = rand.Next();
                //This is generating lines at the unit radius, if we had an edge effect function - like 
                //bulges/inlets, we would want to modulate the radius to get edge variation, here we look at the edge affect
                //of each line, not the circle as a whole.  Comparitively speaking the corners tend to be pointier, the edges
                //less expansive - but this is mostly because of the effect of the long line at the diags.  To adjust this so the circle
                //is more even, we should just generate closer to the center in edge situations.
                
                pars.MaxWidthPosDrift = 3f;
                
                // Each chord leaves out its end column; the next chord starts at that point, so
                // the outline closes. Tiles may repeat where chords meet.
                IList<MyPointF> tempList = GetBressenhamLine(gs,p1,p2,pars);
                
                if(tempList != null)
                {
                    foreach(MyPointF p in tempList)
                    {
                        circle.Add(p);
                    }
                }
            }
            
            
            return circle;
        }

    }

}
