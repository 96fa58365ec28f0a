using Vellatix.Binding;

namespace Vellatix
{
    /// <summary>
    /// Доступ к локалзованным текстам DBItem
    /// </summary>
    public class DataSourceDBItemLocalizedText : DataSource
    {
    }
}
