/*
 * Builds the monthly social security declaration for each company in parameters.Movimentos. Each
 * company runs in its own transaction. First the employer rates and contributions in
 * CadastroSegSocial are reset from the latest SegSocialDescontos rate, and reduced rates are set
 * on rows marked in Nome. Names are then restored from Funcionarios, the rows are grouped and days
 * are capped at 30, and GerarDrEmpresa produces the output, after which the work is committed or
 * rolled back as parameters.Commit says. The helpers below restore names for one or many
 * companies, adjust days above 30, and create two custom float fields on MovimentosFuncionarios.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using DRAROTRO.HumanResources.SS2020.Entities;

namespace DRAROTRO.HumanResources.SS2020.Engines
{
    public abstract partial class EngineBase
    {
        /// <summary>
        /// Fiscal domicile region, with explicit values 0 to 2 so the numbers stay fixed even if
        /// members are reordered.
        /// </summary>
        public enum DomicilioFiscal
        {
            Continente = 0,
            Açores = 1,
            Madeira = 2
        }


        /// <summary>
        /// Corre o DRI na lista de empresas passadas
        /// </summary>
        /// <param name="parameters">Parâmetros da declaração (empresas, ano, mês e opções do ficheiro)</param>
        /// <param name="progress">Progress</param>
        /// <param name="cancelArgs">Permite cancelar a geração</param>
        /// <param name="avisos">Avisos obtidos ao escrever os ficheiros da segurança social</param>
        public virtual void GerarDR(GerarDRParameters parameters, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs, out string avisos)
        {
            // Checked before any company is touched, so a missing file name in single-file mode
            // changes no data.
            if (parameters.FileOptions.SingleFile &&
                string.IsNullOrWhiteSpace(parameters.FileOptions.FolderOrFileName))
                throw new ArgumentOutOfRangeException("FileOptions.FileName", "Não foi indicado o nome do ficheiro");

            // Out parameter that collects the warnings of every company, each block prefixed with
            // its company code.
            avisos = string.Empty;

            //Parâmetros de progresso
            var xmlSize = 100 / (double)(parameters.Movimentos.Count());
            // Each company adds 100 / count to the progress. For 4 companies the reported values
            // are 25, 50, 75 and 100. With no companies the share is infinite but the loop never
            // runs.
            var totalPercentage = 0.0;

            foreach (var linhaDr in parameters.Movimentos)
            {
                //Repor os campos Taxa e ValorContrib
                string updateMovimentosTaxaContribEmpresa = @"UPDATE CS 
    SET CS.TaxaEmpresa = T.TaxaNormal, CS.ValorContribEmpresa = T.TaxaNormal / 100 * CS.ValorRem 
FROM CadastroSegSocial CS
INNER JOIN
	(SELECT CSS.Chave, CSS.TaxaEmpresa, 
	TaxaNormal = (SELECT TOP 1 SSD.PercEmpresa
					FROM SegSocialDescontos SSD
					WHERE SSD.SegSocial = CSS.SegSocial AND SSD.DataAplicacao <= CONVERT(DATETIME, CAST(DataRemuneracao + '01' AS NVARCHAR(8)), 112) 
					ORDER BY DataAplicacao DESC
	)
	FROM CadastroSegSocial CSS
	WHERE CSS.Ano = {0} AND CSS.MesMapa = '{0:0000}{1:00}'
          AND CAST(CSS.DataRemuneracao AS int) > CAST('202007' AS int)
	) T ON CS.Chave = T.Chave
WHERE CS.TaxaEmpresa < T.TaxaNormal";


                // With ReporApenasRetoma the normal-rate reset is limited to rows whose Nome
                // starts with '®'.
                if (parameters.ReporApenasRetoma)
                    updateMovimentosTaxaContribEmpresa += " AND Nome LIKE '®%'";

                var updateMovimentosTaxaContribEmpresaRetoma = string.Empty;
                // Before December 2021 the reduced rate is half the latest rate, rounded to one
                // decimal (23.75 gives 11.875, which becomes 11.9). From then on the latest rate
                // itself is used. Only rows whose Nome starts with '¶' are affected.
                if (new DateTime(parameters.Ano, parameters.Mes, 1) < new DateTime(2021, 12, 1))
                    updateMovimentosTaxaContribEmpresaRetoma = @"UPDATE CS 
    SET CS.TaxaEmpresa = T.TaxaReduzida, CS.ValorContribEmpresa = T.TaxaReduzida / 100 * CS.ValorRem 
FROM CadastroSegSocial CS
INNER JOIN
	(SELECT CSS.Chave, CSS.TaxaEmpresa, 
	TaxaReduzida = ROUND((SELECT TOP 1 SSD.PercEmpresa
					FROM SegSocialDescontos SSD
					WHERE SSD.SegSocial = CSS.SegSocial AND SSD.DataAplicacao <= CONVERT(DATETIME, CAST(DataRemuneracao + '01' AS NVARCHAR(8)), 112) 
					ORDER BY DataAplicacao DESC
	) / 2, 1)
	FROM CadastroSegSocial CSS
	WHERE CSS.Ano = {0} AND CSS.MesMapa = '{0:0000}{1:00}'
          AND CAST(CSS.DataRemuneracao AS int) > CAST('202007' AS int)
	) T ON CS.Chave = T.Chave
WHERE CS.TaxaEmpresa < T.TaxaReduzida AND Nome LIKE '¶%'";
                else
                    updateMovimentosTaxaContribEmpresaRetoma = @"UPDATE CS 
    SET CS.TaxaEmpresa = T.TaxaReduzida, CS.ValorContribEmpresa = T.TaxaReduzida / 100 * CS.ValorRem 
FROM CadastroSegSocial CS
INNER JOIN
	(SELECT CSS.Chave, CSS.TaxaEmpresa, 
	TaxaReduzida = (SELECT TOP 1 SSD.PercEmpresa
					FROM SegSocialDescontos SSD
					WHERE SSD.SegSocial = CSS.SegSocial AND SSD.DataAplicacao <= CONVERT(DATETIME, CAST(DataRemuneracao + '01' AS NVARCHAR(8)), 112) 
					ORDER BY DataAplicacao DESC
	)
	FROM CadastroSegSocial CSS
	WHERE CSS.Ano = {0} AND CSS.MesMapa = '{0:0000}{1:00}'
          AND CAST(CSS.DataRemuneracao AS int) > CAST('202007' AS int)
	) T ON CS.Chave = T.Chave
WHERE CS.TaxaEmpresa < T.TaxaReduzida AND Nome LIKE '¶%'";


                // BeginTransaction takes no company, so this trivial query against the company's
                // database is issued just before it.
                this.GetData(linhaDr.Company.Codigo, "SELECT TOP 1 1");
                BeginTransaction();
                try
                {
                    // Both rate statements fill {0} with the year and '{0:0000}{1:00}' with the
                    // MesMapa key (2021, 3 gives '202103'). They raise only rows whose rate is
                    // below the target, and only for remuneration months after 202007. They must
                    // run before the name rewrite below, because they select rows by a leading
                    // character in Nome.
                    UpdateData(linhaDr.Company, string.Format(updateMovimentosTaxaContribEmpresa, parameters.Ano, parameters.Mes));
                    UpdateData(linhaDr.Company, string.Format(updateMovimentosTaxaContribEmpresaRetoma, parameters.Ano, parameters.Mes));
                    this.LimpaNomeFuncionariosDRI(linhaDr.Company, parameters.Ano, parameters.Mes);
                    // Runs the same statement as the base LimpaNomeFuncionariosDRI, so the rewrite
                    // also happens if a subclass overrides that virtual method.
                    this.UpdateData(linhaDr.Company, string.Format(@"UPDATE CSS SET CSS.Nome = SUBSTRING(F.Nome, 1, 50) FROM CadastroSegSocial CSS INNER JOIN Funcionarios F ON CSS.Funcionario = F.Codigo WHERE CSS.MesMapa = '{0:0000}{1:00}'", parameters.Ano, parameters.Mes));
                    AgrupaMovimentosDri(linhaDr.Company, parameters.Ano, parameters.Mes, true, null);
                    // Runs after grouping and before GerarDrEmpresa, so the declaration uses the
                    // capped day counts.
                    Fix30Dias(linhaDr.Company, parameters.Ano, parameters.Mes);
                    var avisosEmpresa = string.Empty;
                    GerarDrEmpresa(linhaDr, parameters.Ano, parameters.Mes, parameters.FileOptions.SingleFile, parameters.FileOptions.FolderOrFileName, out avisosEmpresa);
                    if (!string.IsNullOrWhiteSpace(avisosEmpresa))
                        avisos += string.Format("Empresa {0}: \r\n{1}\r\n", linhaDr.Company.Codigo, avisosEmpresa);
                    // With Commit false every database update above is undone once the declaration
                    // has been produced.
                    if (parameters.Commit)
                        CommitTransaction();
                    else
                        RollBackTransaction();
                }
                catch (Exception ex)
                {
                    // On failure only the current company is rolled back and the loop stops.
                    // Companies already committed keep their changes.
                    RollBackTransaction();
                    throw new Exception(string.Format("Ocorreu um erro ao gerar a declaração na empresa {0}: {1}", linhaDr.Company.Codigo, ex.Message), ex);
                }

                totalPercentage += xmlSize;
                progress?.Invoke(this, new ProgressChangedEventArgs((int)totalPercentage, linhaDr.Empresa));
                // Cancellation is checked only after a company has finished, so it never
                // interrupts a transaction.
                if (cancelArgs?.Cancel == true)
                    throw new OperationCanceledException();
            }
        }


        /// <summary>
        /// Limpa nome de funcionário nos movimentos para retirar caracteres especiais
        /// </summary>
        /// <param name="companies">Lista de empresas</param>
        /// <param name="ano">Ano da declaração</param>
        /// <param name="mes">Mês da declaração</param>
        /// <param name="progress">progress</param>
        /// <param name="cancelArgs">Permite cancelar a operação</param>
        public void LimpaNomeFuncionariosDRI(List<Company> companies, int ano, int mes, ProgressChangedEventHandler progress, CancelEventArgs cancelArgs)
        {
            // Collects one line per failed company, so a single failure does not stop the rest.
            var errors = new StringBuilder();

            int totalErrors = 0;
            // Same per-company share as in GerarDR: 100 divided by the number of companies.
            var percentagePerCompany = 100 / (double)(companies.Count());
            var totalPercentage = 0.0;

            foreach (var company in companies)
            {
                //se ocorrer algum erro, continua
                try
                {
                    this.LimpaNomeFuncionariosDRI(company, ano, mes);
                }
                catch (Exception e)
                {
                    // The error is recorded and the loop goes on to the next company.
                    errors.AppendLine(string.Format("{0} - Erro ao efetuar nome do funcionário: {1}.", company.Codigo, e.Message));
                    totalErrors++;
                }
                totalPercentage += percentagePerCompany;
                progress?.Invoke(this, new ProgressChangedEventArgs((int)totalPercentage, company.Codigo));
                // Cancelling throws at once and drops any errors collected so far.
                if (cancelArgs?.Cancel == true)
                    throw new OperationCanceledException();

            }
            // Every collected message is reported together only after all companies have been
            // tried.
            if (totalErrors > 0)
                throw new Exception(errors.ToString());

        }


        /// <summary>
        /// Repõe nos movimentos da segurança social o nome do funcionário, limitado a 50 caracteres
        /// </summary>
        /// <param name="company">Empresa</param>
        /// <param name="ano">Ano da declaração</param>
        /// <param name="mes">Mês da declaração</param>        
        public virtual void LimpaNomeFuncionariosDRI(Company company, int ano, int mes)
        {
            // Only rows of the given MesMapa with a matching Funcionarios row are changed, and
            // Nome keeps at most the first 50 characters of the employee name.
            this.UpdateData(company, string.Format(@"UPDATE CSS SET CSS.Nome = SUBSTRING(F.Nome, 1, 50) FROM CadastroSegSocial CSS INNER JOIN Funcionarios F ON CSS.Funcionario = F.Codigo WHERE CSS.MesMapa = '{0:0000}{1:00}'", ano, mes));
        }


        /// <summary>
        /// Ajusta para 30 os dias dos funcionários com mais de 30 dias na DR, no movimento com mais dias
        /// </summary>
        /// <param name="company">Empresa</param>
        /// <param name="ano">Ano da declaração</param>
        /// <param name="mes">Mês da declaração</param>
        private void Fix30Dias(Company company, int ano, int mes)
        {
            // LM sums the day counts per employee and remuneration month for Natureza 'P',
            // subtracting rows whose SinalDias is '-', and keeps only totals above 30. Keys picks
            // the row with the most DiasTrabalho in each group. That row absorbs the excess: with
            // rows of 20 and 15 days the total is 35, so the 20-day row becomes 20 + (30 - 35) =
            // 15 and the total becomes 30.
            this.UpdateData(company, string.Format(@" UPDATE CSS
SET CSS.DiasTrabalho = CSS.DiasTrabalho + (30 - LM.Dias)
FROM CadastroSegSocial CSS
INNER JOIN (SELECT Funcionario, DataRemuneracao, Dias = SUM(CASE WHEN SinalDias = '-' THEN -1 ELSE 1 END * DiasTrabalho)
			FROM	CadastroSegSocial
			WHERE	MesMapa = '{0:0000}{1:00}' AND Natureza = 'P'
			GROUP BY Funcionario, DataRemuneracao
			HAVING SUM(CASE WHEN SinalDias = '-' THEN -1 ELSE 1 END * DiasTrabalho) > 30) LM ON CSS.Funcionario = LM.Funcionario AND CSS.DataRemuneracao = LM.DataRemuneracao 
INNER JOIN (
	SELECT *
	FROM (
		SELECT Funcionario, DataRemuneracao, Chave, DiasTrabalho
				, RowNo = ROW_NUMBER() OVER (PARTITION BY Funcionario, DataRemuneracao ORDER BY Funcionario, DataRemuneracao, DiasTrabalho DESC)
		FROM	CadastroSegSocial 
		WHERE	MesMapa = '{0:0000}{1:00}' AND Natureza = 'P'
	) x WHERE RowNo = 1 ) Keys ON CSS.Funcionario = Keys.Funcionario AND CSS.DataRemuneracao = Keys.DataRemuneracao AND CSS.Chave = Keys.Chave
WHERE CSS.MesMapa = '{0:0000}{1:00}' ", ano, mes));
        }


        /// <summary>
        /// Cria campo de CDU_ValorISSEP se não existir na MovimentosFuncionarios
        /// Cria também campo de CDU_ValorISSEPAF para guardar dados antes do ajuste
        /// </summary>
        /// <param name="company">Código da empresa</param>
        public virtual void CheckCreateValorISSField(string company)
        {
            // Each step checks before acting, so repeated calls change nothing once both fields
            // exist. Each field is first registered in StdCamposVar and then added as a FLOAT NOT
            // NULL column with default 0. NOCOUNT hides the intermediate counts, so the final
            // SELECT is the one result GetData receives.
            this.GetData(company, @"
SET NOCOUNT ON;
IF NOT EXISTS(SELECT * FROM StdCamposVar WHERE Tabela = 'MovimentosFuncionarios' AND Campo = 'CDU_ValorISSEP')
BEGIN
	INSERT INTO StdCamposVar(Tabela, Campo, Descricao, Texto, Visivel, Ordem, Pagina, ValorDefeito, Query, ExportarTTE, DadosSensiveis)
	VALUES('MovimentosFuncionarios', 'CDU_ValorISSEP', 'ValorISSEP', 'ValorISSEP', 0, 0, 0, '0', '',0,0)
END

IF (dbo.STD_FieldExists('MovimentosFuncionarios','CDU_ValorISSEP') = 0)
BEGIN
	ALTER TABLE MovimentosFuncionarios ADD CDU_ValorISSEP FLOAT NOT NULL CONSTRAINT MovimentosFuncionarios_ValorISSEP_DF DEFAULT (0)
END

IF NOT EXISTS(SELECT * FROM StdCamposVar WHERE Tabela = 'MovimentosFuncionarios' AND Campo = 'CDU_ValorISSEPAF')
BEGIN
	INSERT INTO StdCamposVar(Tabela, Campo, Descricao, Texto, Visivel, Ordem, Pagina, ValorDefeito, Query, ExportarTTE, DadosSensiveis)
	VALUES('MovimentosFuncionarios', 'CDU_ValorISSEPAF', 'CDU_ValorISSEPAF', 'CDU_ValorISSEPAF', 0, 0, 0, '0', '',0,0)
END

IF (dbo.STD_FieldExists('MovimentosFuncionarios','CDU_ValorISSEPAF') = 0)
BEGIN
	ALTER TABLE MovimentosFuncionarios ADD CDU_ValorISSEPAF FLOAT NOT NULL CONSTRAINT MovimentosFuncionarios_ValorISSEPAF_DF DEFAULT (0)
END

SET NOCOUNT OFF;
SELECT @@ROWCOUNT");
        }
    }
}
