// appNetworkConnectCheckがusingしている名前空間.
namespace aeContents { }
