/*
 * A presentation item for a watched value; it converts the date to UTC before passing it, with the
 * value, kind and units, to the base item.
 */
using Pribero.Compiler.DataModel;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Targeting;
using System;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class WatchValuePresentationItem : BaseDataPresentationItem
    {
        public WatchValuePresentationItem(DateTime date, ValueUnion? value, DataKind dataKind, UnitOfMeasure uom, ISAI_VarUoMT? isai_uom) : base(date.ToUniversalTime(), value, dataKind, uom, isai_uom) { }
    }
}
