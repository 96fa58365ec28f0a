namespace Vellatix.DataBind.Components {}
