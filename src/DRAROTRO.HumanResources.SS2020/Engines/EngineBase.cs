/*
 * Defines the shared contract for ERP engines: login, company and lookup retrieval, payroll and
 * social security processing, copying codes between companies, raw query access and transactions.
 * Most members are abstract and are left to derived engines. The two concrete lookups are built on
 * the abstract GetData, which takes a company code and a SQL string and returns a DataTable, so
 * their results depend on how each engine runs that query. Initialize records the product line,
 * instance and version, which outside callers can then only read.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using DRAROTRO.HumanResources.SS2020.Helpers;
using static DRAROTRO.HumanResources.SS2020.Helpers.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public abstract partial class EngineBase
    {
        public abstract ErpUser ValidateLogin(string user, string pwd, bool WinAuth);

        public abstract IEnumerable<Company> GetCompanies(ProgressChangedEventHandler progress, CancelEventArgs cancelArgs);

        public virtual List<ParCodigoDescricao> GetRemuneracoesProcessadas(List<Company> companies, int ano, int mes, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            // The year and fiscal month are filled into {0} and {1} by string.Format. DISTINCT
            // keeps each code and description pair once per company, and TipoTabela = 1 limits the
            // join to movements of that type.
            string rhpProcessados = @"SELECT DISTINCT R.Remuneracao, R.Descricao FROM Remuneracoes R INNER JOIN MovimentosFuncionarios M ON R.Remuneracao = M.CodMov WHERE M.TipoTabela = 1 AND M.Ano = {0} AND M.MesFiscal = {1}ORDER BY R.Remuneracao";

            var currentCompany = companies.FirstOrDefault()?.Codigo;
            var remuneracoes = new List<ParCodigoDescricao>();

            int counter = 0;
            foreach (var item in companies)
            {
                // Each company is queried on its own through GetData. Codes are uppercased, so the
                // same code cased differently in two companies merges into one entry.
                foreach (DataRow row in GetData(item.Codigo, string.Format(rhpProcessados, ano, mes)).Rows)
                {
                    var codRem = Convert.ToString(row[0]).ToUpper();
                    // When the code is already listed, only the company is added to
                    // AssociatedCompanies and the first description seen is kept. For example,
                    // code A found in companies X and Y yields one entry listing X and Y.
                    var remItem = remuneracoes.FirstOrDefault(l => l.Codigo == codRem);
                    if (remItem != null)
                        remItem.AssociatedCompanies.Add(item);
                    else
                        remuneracoes.Add(new ParCodigoDescricao() { Codigo = codRem, Descricao = Convert.ToString(row[1]), AssociatedCompanies = new List<Company>() { item } });
                }
                counter++;
                // The percentage is the share of companies done, so with 3 companies the reports
                // are 33, 66 and 100. The handler is invoked directly and must not be null. An
                // empty company list never reaches this division and returns an empty result.
                progress(this, new ProgressChangedEventArgs((int)(counter * 100d / companies.Count), item));

                // Cancellation is checked only after a company has been fully read and reported,
                // so the partial list that is returned still includes that company.
                if (cancelArgs.Cancel)
                    break;
            }
            return remuneracoes;
        }

        public virtual List<ParCodigoDescricao> GetDescontos(Company company)
        {
            var descontos = new List<ParCodigoDescricao>();
            var query = $@"SELECT Desconto, Descricao FROM Descontos ORDER BY Desconto";
            // Unlike the processed list, codes keep their original casing and no
            // AssociatedCompanies list is set. Columns are read by name rather than by position.
            foreach (DataRow row in GetData(company.Codigo, query).Rows)
            {
                descontos.Add(new ParCodigoDescricao()
                {
                    Codigo = Convert.ToString(row["Desconto"]),
                    Descricao = Convert.ToString(row["Descricao"])
                });
            }
            return descontos;
        }

        public abstract bool TemLicencaGabinetes();

        public abstract IEnumerable<ClientList> GetClientLists(IEnumerable<Company> companies, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs);

        public abstract List<ParCodigoDescricao> GetRemuneracoes(List<Company> companies, bool ApenasAssociadasAusencias, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs);

        public abstract List<ParCodigoDescricao> GetFaltas(string company);

        public abstract List<ParCodigoDescricao> GetAusencias(string company);

        public abstract List<ParCodigoDescricao> GetAusencias(List<Company> companies, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs);

        public abstract List<ParCodigoDescricao> GetRemuneracoes(string company);

        public abstract List<Processamento> GetProcessamentos(List<Company> companies, int Ano, int mes, IEnumerable<string> ausencias, bool propLimHorasCompleto, bool parciaisUsaRegraSS, bool usarRegrasCodTrab, bool fixFev28, out string avisos, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs);

        public abstract void AtualizaProcessamento(IEnumerable<ILinhaProcessamento> processamentos, bool aplicaLimite, decimal PercSS, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs);

        public abstract List<LinhaSS> GetLinhasSS(List<Company> companies, int Ano, int mes, IEnumerable<string> ausencias, bool PPAAcertoFPA, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs);

        public abstract void AtualizaSS(UpdateSSParameters parameters, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs);

        public abstract void ReplicaRemuneracao(Company source, IEnumerable<Company> targets, string remuneracao);

        public abstract void ReplicaFalta(Company source, IEnumerable<Company> targets, string falta);

        public abstract void ReplicaAusencia(Company source, IEnumerable<Company> targets, string ausencia);

        public abstract void ReplicaDesconto(Company source, IEnumerable<Company> targets, string desconto);

        public abstract DataTable GetData(string company, string query);

        public abstract void UpdateData(Company company, string query);

        public abstract int UpdateDataEx(Company company, string query);

        public abstract void CreateAbsenceForEmployee(CreateAbsencesParameters parameters);

        public abstract void CreateMonthlyChange(Company company, CreateMonthlyChangesParameters parameters);

        public abstract bool GerarDrEmpresa(LinhaGerarDR parameters, int Ano, int Mes, bool appendToFile, string folderOrFileName, out string avisos);
        
        protected double DaRmmg(int ano, int domicilioFiscal)
        {
            // Only values above 2 are folded to 0. For example, 5 becomes 0 and picks the first
            // entry of the year's array.
            if (domicilioFiscal > 2) { domicilioFiscal = 0; }
            return DaRmmg(ano, (DomicilioFiscal)domicilioFiscal);
        }

        protected double DaRmmg(int ano, DomicilioFiscal domicilioFiscal)
        {
            // Returns one of three fixed values for the year, indexed by the DomicilioFiscal value
            // as an integer. Years outside 2020 to 2024 throw ArgumentOutOfRangeException.
            switch (ano)
            {
                case 2020: return (new[] { 635, 666.75, 650.88 })[(int)domicilioFiscal];
                case 2021: return (new[] { 665, 698.25, 682 })[(int)domicilioFiscal];
                case 2022: return (new[] { 705, 740.25, 723 })[(int)domicilioFiscal];
                case 2023: return (new[] { 760, 798, 785 })[(int)domicilioFiscal];
                case 2024: return (new[] { 820, 861, 850 })[(int)domicilioFiscal];
                default: throw new ArgumentOutOfRangeException("ano");
            }
        }

        /// <summary>
        /// These three properties have private setters, and within this class only Initialize
        /// assigns them.
        /// </summary>
        public int ErpVersion { get; private set; }
        public LinhaProdutos Line { get; private set; }
        public string Instance { get; private set; }

        public string ErpInstallPath { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// The base version only stores its arguments and always returns true. Overrides can add
        /// setup and report failure through the return value.
        /// </summary>
        public virtual bool Initialize(LinhaProdutos line, string instance, int version)
        {
            Line = line;
            Instance = instance;
            ErpVersion = version;

            return true;
        }

        /// <summary>
        /// Defaults to false unless a derived engine overrides it.
        /// </summary>
        public virtual bool IsPublicSector()
        {
            return false;
        }

        public abstract void BeginTransaction();

        public abstract void RollBackTransaction();

        public abstract void CommitTransaction();
        
    }
}
