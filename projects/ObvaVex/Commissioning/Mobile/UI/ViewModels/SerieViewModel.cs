/*
 * Holds one chart series for binding: its name and label, its data points, two further point
 * lists, and per-timestamp area entries pairing two items. It also carries optional limits, a
 * color, a unit and a curve setting. Every settable member goes through SetProperty, so bound
 * views are notified when it changes. IsBoolean and IsInteger are computed from Source on each
 * read and have no setter of their own.
 */
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Components.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class SerieViewModel : NotificableEntity
    {
        string name;
        string label;
        List<BaseDataPresentationItem> source;
        List<BaseDataPresentationItem> source0;
        List<BaseDataPresentationItem> source1;
        List<(DateTime, BaseDataPresentationItem, BaseDataPresentationItem)> areaSource;
        double? min;
        double? max;
        string color;
        string uom;
        string curve;


        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }
        public string Label
        {
            get { return label; }
            set { SetProperty(ref label, value); }
        }
        public List<BaseDataPresentationItem> Source
        {
            get { return source; }
            set { SetProperty(ref source, value); }
        }
        public List<BaseDataPresentationItem> Source0
        {
            get { return source0; }
            set { SetProperty(ref source0, value); }
        }
        public List<BaseDataPresentationItem> Source1
        {
            get { return source1; }
            set { SetProperty(ref source1, value); }
        }
        public List<(DateTime, BaseDataPresentationItem, BaseDataPresentationItem)> AreaSource
        {
            get { return areaSource; }
            set { SetProperty(ref areaSource, value); }
        }
        public double? Min
        {
            get { return min; }
            set { SetProperty(ref min, value); }
        }
        public double? Max
        {
            get { return max; }
            set { SetProperty(ref max, value); }
        }
        /// <summary>
        /// False when Source is null or empty; true as soon as any single point is boolean, even if
        /// the others are not.
        /// </summary>
        public bool IsBoolean => Source?.Any(item => item.IsBoolean) ?? false;
        public bool IsInteger => Source?.Any(item => item.IsInteger) ?? false;
        public string Color
        {
            // An unset color reads as "#00000000", with all channels zero, so the getter never
            // returns null.
            get { return color ?? "#00000000"; }
            set { SetProperty(ref color, value); }
        }
        public string Uom
        {
            // An unset unit reads as an empty string rather than null.
            get { return uom ?? string.Empty; }
            set { SetProperty(ref uom, value); }
        }
        public string Curve
        {
            get { return curve; }
            set { SetProperty(ref curve, value); }
        }
    }
}
