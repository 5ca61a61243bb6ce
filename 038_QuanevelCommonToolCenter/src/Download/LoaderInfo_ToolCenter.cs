/*
 * Immutable InfoChange data: a progress fraction, where 1 means finished, and the speed text built
 * by the downloader.
 */
using System;

namespace Quanevel.Common.ToolCenter.Download
{
    public class LoaderInfo_ToolCenter:EventArgs
    {
        double _percentage;
        string _speed;

        public double Percentage {
            get { return _percentage; }
        }

        public string Speed {
            get { return _speed; }
        }
        
        public LoaderInfo_ToolCenter(double p, string s)
        {
            this._percentage = p;
            this._speed = s;
        }
    }
}
