namespace Vellatix.UX {}
namespace Vellatix.Helpers {}
namespace Vellatix.UI.Extensions {}
namespace UI {}
namespace Logs {}
namespace Vellatix.Log {}
